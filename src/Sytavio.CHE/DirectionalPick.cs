using System.Collections.Generic;
using Rewired;
using UnityEngine;

namespace Sytavio.CHE
{
    // Gamepad navigation over the board, stock and gambit places: turns the stick into one of four directions
    // and picks the place lying that way.
    public static class DirectionalPick
    {
        #region Constants

        private const float k_StickThreshold = 0.5f;
        private const float k_RepeatDelay = 0.4f;
        private const float k_RepeatInterval = 0.15f;
        private const float k_MinStep = 0.05f;
        private const float k_MaxSlope = 2f;
        private const float k_SideWeight = 2f;
        private const bool k_DeveloperDebug = false;

        #endregion

        #region Fields

        private static bool s_Blocked;
        private static Vector3 s_HeldDirection;
        private static float s_NextRepeatTime;

        #endregion

        #region Public Methods

        // Ignores the stick until it is released, so that the push that changed the focus does not also move it.
        public static void Block()
        {
            s_Blocked = true;
        }

        // True on the frame a direction is pushed, then again at a repeat rate while it stays pushed.
        public static bool TryGetNavigationInput(Player player, out Vector3 direction, out bool developerDebug)
        {
            developerDebug = k_DeveloperDebug;
            direction = ReadDirection(player);

            if (direction == Vector3.zero)
            {
                s_Blocked = false;
                s_HeldDirection = Vector3.zero;
                return false;
            }

            if (s_Blocked)
            {
                return false;
            }

            float now = Time.unscaledTime;
            bool repeating = direction == s_HeldDirection;
            if (repeating && now < s_NextRepeatTime)
            {
                return false;
            }

            s_NextRepeatTime = now + (repeating ? k_RepeatInterval : k_RepeatDelay);
            s_HeldDirection = direction;
            return true;
        }

        // Lower is better: how far the tile lies along the direction, with its sideways offset counting double;
        // float.MaxValue when it is not that way at all.
        public static float Score(TileBehaviour tile, Vector2 origin, Vector2 direction)
        {
            return Score((Vector2)tile.transform.position, origin, direction);
        }

        public static bool TryGetBestMatch(Vector3 origin, Vector3 direction, List<IGameplayTile> candidates, out IGameplayTile best)
        {
            best = null;
            float bestScore = float.MaxValue;

            foreach (IGameplayTile candidate in candidates)
            {
                float score = Score((Vector2)candidate.Position, (Vector2)origin, (Vector2)direction);
                if (score < bestScore)
                {
                    bestScore = score;
                    best = candidate;
                }
            }

            return best != null;
        }

        #endregion

        #region Private Methods

        private static Vector3 ReadDirection(Player player)
        {
            Vector2 axis = player.GetAxis2D(RewiredConsts.Action.UiHorizontal, RewiredConsts.Action.UiVertical);
            float x = Mathf.Abs(axis.x);
            float y = Mathf.Abs(axis.y);

            if (x < k_StickThreshold && y < k_StickThreshold)
            {
                return Vector3.zero;
            }

            if (x >= y)
            {
                return axis.x > 0f ? Vector3.right : Vector3.left;
            }
            return axis.y > 0f ? Vector3.up : Vector3.down;
        }

        private static float Score(Vector2 position, Vector2 origin, Vector2 direction)
        {
            Vector2 delta = position - origin;
            float along = delta.x * direction.x + delta.y * direction.y;
            if (along < k_MinStep)
            {
                return float.MaxValue;
            }

            float side = (delta - direction * along).magnitude;
            if (side > along * k_MaxSlope)
            {
                return float.MaxValue;
            }

            return along + side * k_SideWeight;
        }

        #endregion
    }
}
