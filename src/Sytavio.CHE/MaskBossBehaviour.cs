/*
 * Runs a boss that switches between a white and a black mask after each enemy turn while enemy
 * pieces remain, and that affects captures made on tiles of its current mask color. Start wires
 * ChangeMask to the enemy-turn event and ComputeEffect to captures. Each switch saves the color in
 * DataManager, and Appear reads it back when a saved run loads so the boss reappears at once in
 * that mask instead of playing its intro. ComputeAnimation maps boss states to Happy, Sad and Die.
 * DisableReset in Start is paired with EnableReset at the end of both Appear paths.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Sytavio.Audio;
using Sytavio.Core;
using Sytavio.Module.Audio;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Rendering;

namespace Sytavio.CHE
{
    public class MaskBossBehaviour : BaseBossBehaviour
    {
        /// <summary>
        /// InitializeMaskOrder replaces this with WHITE then BLACK, so inspector values here are
        /// not used after Start.
        /// </summary>
        [SerializeField] private MASK_COLOR[] m_MaskOrder = new MASK_COLOR[2];

        [SerializeField] private SpriteRenderer m_Body;
        [SerializeField] private SpriteRenderer m_Hood;

        [SerializeField] private Sprite[] m_SpriteSmile;
        [SerializeField] private Sprite m_SpriteSad;

        [SerializeField] private SpriteRenderer m_Face;

        [SerializeField] private Animator m_MaskAnimator;
        [SerializeField] MASK_COLOR m_CurrentMaskColor = MASK_COLOR.WHITE;
        
        public MASK_COLOR CurrentMaskColor
        {
            get { return m_CurrentMaskColor; }
            set { m_CurrentMaskColor = value; }
        }

        /// <summary>
        /// Index into m_MaskOrder of the mask currently worn. _ChangeMask advances it before
        /// reading the color.
        /// </summary>
        private int m_MaskIndex = 0;

        /// <summary>
        /// Raised after each switch, once the new color is saved and the vignette and particles are
        /// updated.
        /// </summary>
        public Action<MASK_COLOR> OnSwitchMask;

        [SerializeField] private ParticleSystem m_PS_PutWhiteMaskOn;
        [SerializeField] private ParticleSystem m_PS_PutBlackMaskOn;
        [SerializeField] private ParticleSystem m_PS_Carnival;
        [SerializeField] private Gradient m_PS_CarnivalGradient_White;
        [SerializeField] private Gradient m_PS_CarnivalGradient_Black;
        
        
        [Header("WHITE MASK REFERENCES")]
        [SerializeField] private SortingGroup m_SortingGroup_White;
        [SerializeField] private EyeEffect m_WhiteEyes;
        [SerializeField] private WavyLineRenderer[] m_TentaclesWhite;

        [Header("BLACK MASK REFERENCES")]
        [SerializeField] private SortingGroup m_SortingGroup_Black;
        [SerializeField] private EyeEffect m_BlackEyes;
        [SerializeField] private WavyLineRenderer[] m_TentaclesBlack;
        
        protected override void Start()
        {
            DataManager.Instance.Data.Boss_Mask_Seen = true;
            DisableReset();
            base.Start();
            InitializeMaskOrder();
            EnemyManager.Instance.MaskBoss = true;
            TurnManager.Instance.OnEnemyTurn += ChangeMask;
            SelectionManager.Instance.OnCapture += ComputeEffect;
        }

        protected override void OnDestroy()
        {
            // The Unity null checks skip managers that are already destroyed, as can happen while
            // the scene unloads.
            if (EnemyManager.Instance)
            {
                EnemyManager.Instance.MaskBoss = false;
            }

            if (SelectionManager.Instance)
            {
                SelectionManager.Instance.OnCapture -= ComputeEffect;
            }

            if (TurnManager.Instance)
            {
                TurnManager.Instance.OnEnemyTurn -= ChangeMask;
            }
            ResetVignetteValue(false);
            base.OnDestroy();
        }

        private void ComputeEffect(BasePieceBehaviour piece, BasePieceBehaviour a, TileBehaviour tile)
        {
            // Both flags require the capture tile's resolved color to equal the current mask
            // color. The first is true for black on black and the second for white on white, and a
            // capture on the other color does nothing here.
            bool whiteMask = CurrentMaskColor   == MASK_COLOR.BLACK && TileManager.Instance.GetTileColor(tile.TileColor) == TileColor.BLACK;
            bool blackMask = CurrentMaskColor == MASK_COLOR.WHITE && TileManager.Instance.GetTileColor(tile.TileColor) == TileColor.WHITE;

            if (whiteMask || blackMask)
            {
               CrumbleManager.Instance.MaskPowerTile(tile);
            }
            
            // A black-on-black capture gives the first piece BlackMaskEffect, and a white-on-white
            // capture gives it WhiteMaskEffect.
            if (whiteMask)
            {
                piece.VisualEffect.BlackMaskEffect();
            }
            else if(blackMask)
            {
                piece.VisualEffect.WhiteMaskEffect();
            }
        }
        
        public void ShowEyeWhite()
        {
            Debug.Log("SHOW EYES WHITE");
            m_WhiteEyes.ShowEyes();
        }

        public void HideEyeWhite()
        {
            m_WhiteEyes.HideEyes();
        }

        public void ShowTentacleWhite()
        {
            foreach (var wavyLineRenderer in m_TentaclesWhite)
                wavyLineRenderer.Show();
        }

        public void HideTentacleWhite()
        {
            foreach (var wavyLineRenderer in m_TentaclesWhite)
                wavyLineRenderer.Hide();
        }

        /// <summary>
        /// Unlike the public HideTentacleWhite, this passes an explicit duration and delay. Die
        /// uses 0.4 seconds after a 0.2 second delay.
        /// </summary>
        private void _HideTentacleWhite(float duration = 0.2f, float delay = 0f)
        {
            foreach (var wavyLineRenderer in m_TentaclesWhite)
                wavyLineRenderer.Hide(duration, delay);
        }

        /// <summary>
        /// Sets both tentacle sets to the same sorting order, so white and black tentacles stack
        /// identically after the change.
        /// </summary>
        private void ChangeTentacleOrderInLayer(int oderInLayer)
        {
            foreach (var wavyLineRenderer in m_TentaclesWhite)
            {
                wavyLineRenderer.Line.sortingOrder = oderInLayer;
            }
            foreach (var wavyLineRenderer in m_TentaclesBlack)
            {
                wavyLineRenderer.Line.sortingOrder = oderInLayer;
            }
        }
        public void ShowEyeBlack()
        {
            m_BlackEyes.ShowEyes();
        }

        public void HideEyeBlack()
        {
            m_BlackEyes.HideEyes();
        }

        public void ShowTentacleBlack()
        {
            foreach (var wavyLineRenderer in m_TentaclesBlack)
                wavyLineRenderer.Show();
        }

        public void HideTentacleBlack()
        {
            foreach (var wavyLineRenderer in m_TentaclesBlack)
                wavyLineRenderer.Hide();
        }

        private void _HideTentacleBlack(float duration = 0.2f, float delay = 0f)
        {
            foreach (var wavyLineRenderer in m_TentaclesBlack)
                wavyLineRenderer.Hide(duration, delay);
       }
        
        public void PlayWhiteEffect()
        {
            m_PS_PutWhiteMaskOn.Play();
        }

        public void PlayBlackEffect()
        {
            m_PS_PutBlackMaskOn.Play();
        }

        private void InitializeMaskOrder()
        {
            // The saved color picks the start index: BLACK gives 1 and anything else gives 0, so
            // the first switch moves to the other color.
            m_MaskOrder = new MASK_COLOR[2];
            m_MaskIndex = 0;
            if (DataManager.Instance.Data.BossMaskColor == MASK_COLOR.BLACK)
                m_MaskIndex = 1;
            m_MaskOrder[0] = MASK_COLOR.WHITE;
            m_MaskOrder[1] = MASK_COLOR.BLACK;
        }

        private void ChangeMask()
        {
            // Invoke delays the switch 0.4 seconds after the enemy turn begins and finds
            // _ChangeMask by name, so renaming it breaks the switch.
            Invoke("_ChangeMask", 0.4f);
        }

        private void _ChangeMask()
        {
            // With no enemy pieces left, the mask stays as it is and nothing is saved or played.
            if (EnemyManager.Instance.EnemyPieces.Count == 0)
                return;
            
            // With two entries this alternates 0, 1, 0 and so on. From a saved BLACK, index 1
            // wraps to 0 and the boss turns WHITE.
            m_MaskIndex++;
            if (m_MaskIndex >= m_MaskOrder.Length)
                m_MaskIndex = 0;
            
            ShowVignette(true);
            CurrentMaskColor = m_MaskOrder[m_MaskIndex];
            // Appear's loaded-run path reads this saved value back to restore the mask.
            DataManager.Instance.Data.BossMaskColor = CurrentMaskColor;
            
            if (CurrentMaskColor == MASK_COLOR.BLACK)
            {
                SetVignetteColor(Color.blue);
                // GetComponentsInChildren includes m_PS_Carnival itself, so every system in that
                // hierarchy gets the black gradient as its start color.
                var psList = m_PS_Carnival.GetComponentsInChildren<ParticleSystem>();

                foreach (ParticleSystem ps in psList)
                {
                    ApplyGradientToStartColor(ps, m_PS_CarnivalGradient_Black);
                }
                
                
                AudioManager.Play(AudioEvents.BossMask_Switch_BlackMask,false);
              
            }
            else if (CurrentMaskColor == MASK_COLOR.WHITE)
            { 
                SetVignetteColor(Color.red);
                var psList = m_PS_Carnival.GetComponentsInChildren<ParticleSystem>();
              
                foreach (ParticleSystem ps in psList)
                {
                    ApplyGradientToStartColor(ps, m_PS_CarnivalGradient_White);
                }       
                AudioManager.Play(AudioEvents.BossMask_Switch_WhiteMask, false,null,null,0f,0.3f);
            }
            OnSwitchMask?.Invoke(CurrentMaskColor);
            
            // The animator trigger comes last, after listeners have already received the new
            // color.
            m_MaskAnimator.SetTrigger("changeMask");
        }


        protected override void Appear()
        {
            // Only a LOAD_RUN to INGAME transition takes this branch. It shows the boss instantly
            // with zero-length fades and restores the music, camera size and saved mask visuals.
            if (GameManager.Instance.PreviousState == State.LOAD_RUN
                && GameManager.Instance.CurrentState == State.INGAME)
            {
                m_Body.DOFade(1f,0f);
                m_Face.DOFade(1f,0f);
                m_Hood.DOFade(1f,0f);
                BGM_Manager.Instance.SwitchBGM("BGM_Mask");
                CameraManager.Instance.MainCamera.orthographicSize = AmbianceManager.Instance.m_MaskBlackAmbiance.OrthoSizeToReach;
                CurrentMaskColor = DataManager.Instance.Data.BossMaskColor;
                if (CurrentMaskColor == MASK_COLOR.WHITE)
                {
                    ShowEyeWhite();
                    ShowTentacleWhite();
                    ShowVignette(false);
                    SetVignetteColor(Color.red);
                    AmbianceManager.Instance.ChangeAmbiance(CurrentMaskColor);
                    m_MaskAnimator.SetTrigger("initializeWhiteMask");
                        
                }
                else
                {
                    ShowEyeBlack();
                    ShowTentacleBlack();
                    ShowVignette(false);
                    SetVignetteColor(Color.blue);
                    AmbianceManager.Instance.ChangeAmbiance(CurrentMaskColor);
                    m_MaskAnimator.SetTrigger("initializeBlackMask");
                }
                m_PS_Carnival.Play();
                // Returning here skips the intro timing below, and this EnableReset matches the
                // one at the end of CO_Smile.
                EnableReset();
                return;
            }
            // In the intro, the face and hood fade in from 4 to 6 seconds, the body from 5 to 7,
            // and CO_Smile starts its sequence at 5.5 seconds.
            m_Body.DOFade(1f, 2f).SetDelay(5f);
            m_Face.DOFade(1f, 2f).SetDelay(4f);
            m_Hood.DOFade(1f, 2f).SetDelay(4f);
            AudioManager.Play(AudioEvents.BossMask_Appear, false, null, null, 0f, 2f);
            StartCoroutine(CO_Smile(5.5f));
        }

        protected override void ComputeAnimation(BossState state)
        {
            // Once dead, every state request is ignored, including another DIE.
            if (m_IsDead)
                return;

            switch (state)
            {
                case BossState.IDLE:
                    Idle();
                    m_Idle = true;
                    break;

                case BossState.HAPPY:
                    Happy();
                    m_IsHappy = true;

                    break;
                case BossState.THINK:
                    Think();
            
                    m_IsThinking = true;
             
                    break;

                case BossState.SAD:
                    Sad();
                    m_IsSad = true;
                    break;
                
                case BossState.DIE:
                    if (m_IsDead)
                        return;
                    Die();
                    m_IsDead = true;
                    break;

                case BossState.APPEAR:
                    break;

                // A BossState value without a case here throws.
                default:
                    throw new ArgumentOutOfRangeException(nameof(state), state, null);
            }
        }

        /// <summary>
        /// Steps through the smile sprites at 0.1 seconds each, triggers putMask, waits 2.2
        /// seconds, then reveals the white mask whatever color is saved. With four sprites,
        /// EnableReset runs 5.5 + 0.4 + 2.2 + 3 = 11.1 seconds after the call.
        /// </summary>
        private IEnumerator CO_Smile(float delay)
        {
            yield return new WaitForSeconds(delay);
            for (var i = 0; i < m_SpriteSmile.Length; i++)
            {
                m_Face.sprite = m_SpriteSmile[i];
                yield return new WaitForSeconds(0.1f);
            }
            
            m_MaskAnimator.SetTrigger("putMask");
            yield return new WaitForSeconds(2.2f);
            ShowName(0f);
            ShowEyeWhite();
            ShowTentacleWhite();
            Shaker.Instance.Shake(0.4f, 0.3f);
            SetVignetteColor(Color.red);
            ShowVignette(true);
            AmbianceManager.Instance.ChangeAmbiance(MASK_COLOR.WHITE);
            m_PS_Carnival.Play();
            yield return new WaitForSeconds(3f);
            EnableReset();
        }

        /// <summary>
        /// Happy and Sad also call this through their two-second Invoke, and clearing their flags
        /// lets those reactions fire again.
        /// </summary>
        protected override void Idle()
        {
            m_State = BossState.IDLE;
            m_Idle = true;
            m_IsDead = false;
            m_IsSad = false;
            m_IsHappy = false;
        }

        protected override void Happy()
        {
            // Repeated HAPPY requests within two seconds are ignored, because the flag stays set
            // until Idle runs.
            if (m_IsHappy)
                return;
            
            m_IsHappy = true;
            Invoke("Idle", 2f);
            
        }

        protected override void Think()
        {
        }

        protected override void Sad()
        {
            if (m_IsSad)
                return;
            
            m_IsSad = true;
            Invoke("Idle", 2f);
        }

        protected override void Die()
        {
            if (m_IsDead)
                return;
            
            AudioManager.Play(AudioEvents.BossMask_Death, false);
            // The win event fires at the start of the death sequence, before any visual teardown.
            BossManager.Instance.onWinMask?.Invoke();
            m_Face.sprite = m_SpriteSad;
            
            var psList = m_PS_Carnival.GetComponentsInChildren<ParticleSystem>();
             
            foreach (ParticleSystem ps in psList)
            {
                ps.Stop();
            }
            // The bool is set before the dead trigger, so the transition that trigger starts can
            // read which mask was worn.
            m_MaskAnimator.SetBool("blackMask", CurrentMaskColor   == MASK_COLOR.BLACK);
            
            m_MaskAnimator.SetTrigger("dead");

            if (CurrentMaskColor == MASK_COLOR.BLACK)
            {
                _HideTentacleBlack(0.4f, 0.2f);
            }
            else
            {
                _HideTentacleWhite(0.4f, 0.2f);
            }
            
            // Lowering the orders and disabling both sorting groups makes each renderer sort by
            // its own order instead of as part of a group. This drops the dying boss's parts to
            // low sorting orders.
            ChangeTentacleOrderInLayer(-8);
            
            m_Body.sortingOrder = -50;
            m_Face.sortingOrder = -10;
            m_Hood.sortingOrder = -9;
            m_SortingGroup_Black.enabled = false;
            m_SortingGroup_White.enabled = false;

            // Both eye sets are hidden, whichever mask was worn.
            HideEyeBlack();
            HideEyeWhite();
            
            // The body fades from 1 to 3 seconds and the face and hood from 2 to 4. The object is
            // destroyed at 4 seconds, as the last fades end.
            m_Body.DOFade(0f, 2f).SetDelay(1f);
            m_Face.DOFade(0f, 2f).SetDelay(2f);
            m_Hood.DOFade(0f, 2f).SetDelay(2f);
            
            Destroy(gameObject, 4f);
        }

        private void ApplyGradientToStartColor(ParticleSystem ps, Gradient gradient)
        {
            var mainModule = ps.main;

            // A single color key becomes a solid start color. Otherwise only the gradient's two
            // ends set a random-between-two-colors range, so a red, green, blue gradient gives
            // starts between red and blue and never uses green on its own.
            GradientColorKey[] colorKeys = gradient.colorKeys;
            if (colorKeys.Length == 1)
            {
                mainModule.startColor = colorKeys[0].color;
                return;
            }

            Color color = gradient.Evaluate(0f);
            Color color2 = gradient.Evaluate(1f);

            mainModule.startColor = new ParticleSystem.MinMaxGradient(color, color2);
        }
    }
}
