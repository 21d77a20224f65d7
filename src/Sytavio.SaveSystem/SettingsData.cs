/*
 * Plain serializable container for device settings. Its field initializers are the defaults used
 * whenever Settings.Load creates a new object because settings.json is missing or unreadable. It
 * has no behaviour of its own: Settings.Store writes every public field through JsonUtility, and
 * Settings.Load reads them back.
 */
using UnityEngine;

namespace Sytavio.SaveSystem
{
    [System.Serializable]
    public class SettingsData
    {
        public bool FirstLaunchOnThisDevice = true;
        public bool TwitchExtension;
        public int ResolutionIndex;
        public int FPS_Index = 2;
        public int TargetFPS = 60;
        
        public int Width = 1920;
        public int Height = 1080;
        
        public float MusicVolume = 50;
        public float EffectVolume = 100;
       
        public bool BorderEffect = true;
        public bool FullScreen = true;
        public bool GridAnimation = true;
        public bool ChromaticAberration = true;
        public bool CameraParallax = true;

        public string CurrentInput = "KBM";

        public float CRTValue = 1;
        
        public Language CurrentLanguage;
        public ControlType CurrentControls;
        
        public bool VSync;
        public bool ShowCallToActionPlaytest;
        public string RefreshToken = "";
        public bool HoldToSell = true;

        
        
    
    }
}
