// Stand-in for Febucci Text Animator's Febucci.UI.TypewriterByCharacter (package not available here): the letter-by-letter typewriter with its per-character waits.
using Febucci.UI.Core;

namespace Febucci.UI
{
    public class TypewriterByCharacter : TypewriterCore
    {
        public float waitForNormalChars = 0.03f;
        public float waitMiddle = 0.2f;
        public float waitLong = 0.6f;

        protected override float GetWaitAppearanceTimeOf(char character)
        {
            switch (character)
            {
                case '.':
                case '!':
                case '?':
                    return waitLong;
                case ',':
                case ';':
                case ':':
                    return waitMiddle;
                default:
                    return char.IsWhiteSpace(character) ? 0f : waitForNormalChars;
            }
        }
    }
}
