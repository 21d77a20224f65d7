namespace Sytavio.Core
{
    // The run seed is copied here on the result screen and pasted into the seed field of the next run.
    public static class ClipboardHelper
    {
        #region Fields

        private static string s_ClipBoard = "";

        #endregion

        #region Properties

        public static string clipBoard
        {
            get => s_ClipBoard;
            set => s_ClipBoard = value;
        }

        #endregion
    }
}
