/*
 * Provides translated text for the current language setting and turns marker characters in that
 * text into hex colour codes. GetTraduction loads a per-language JSON resource named "trad" plus a
 * suffix, parses it, and keeps it cached until SettingData.CurrentLanguage changes.
 * RewriteDescription swaps each marker symbol for "#" and the RRGGBB hex of a colour from
 * Library.Instance. SetUpFirstLaunchCurrentLanguage sets the initial CurrentLanguage from the
 * language reported by the Steam client. GetTraduction reads that setting on its next call.
 */
using Sytavio.Core;
using Sytavio.SaveSystem;
using System;
using UnityEngine;

namespace Sytavio.CHE
{
    public class LocalizationManager : SingletonMonoBehaviour<LocalizationManager>
    {
        public Action OnChangeLanguage;
        /// <summary>
        /// Holds the parsed translation and the language it belongs to. m_cachedLanguage starts at
        /// NONE, so the first call with a real language loads the file.
        /// </summary>
        private JSONNode m_cachedTraduction;
        private Language m_cachedLanguage = Language.NONE;
        /// <summary>
        /// Returns the cached tree while the setting still matches the cached language. Otherwise
        /// it loads and parses the resource for the new language and updates both cache fields. If
        /// the setting itself is NONE, the first call returns the still-unset cached value.
        /// </summary>
        public JSONNode GetTraduction()
        {
            if (m_cachedLanguage == DataManager.Instance.SettingData.CurrentLanguage)
            {
                return m_cachedTraduction;
            }

            // This start value is always overwritten, because the switch has a default case.
            string languageCode = "en";

            switch (DataManager.Instance.SettingData.CurrentLanguage)
            {
                case Language.FRANCAIS:
                    languageCode = "_fr";
                    break;
                case Language.ENGLISH:
                    languageCode = "_en";
                    break;
                case Language.GERMAN:
                    languageCode = "_ge";
                    break;
                case Language.SPANISH:
                    languageCode = "_sp";
                    break;
                case Language.JAPANESE:
                    languageCode = "_jp";
                    break;
                case Language.KOREAN:
                    languageCode = "_ko";
                    break;
                case Language.POLISH:
                    languageCode = "_pl";
                    break;
                case Language.PORTUGUESE:
                    languageCode = "_pt_br";
                    break;
                case Language.RUSSIAN:
                    languageCode = "_ru";
                    break;
                case Language.SIMPLIFIED_CHINESE:
                    languageCode = "_zh";
                    break;
                // TURKISH and any language not listed above share the default and load "trad_tr".
                case Language.TURKISH:
                default:
                    languageCode = "_tr";
                    break;
            }

            // The resource name is "trad" plus the suffix, for example FRANCAIS loads "trad_fr"
            // and PORTUGUESE loads "trad_pt_br".
            TextAsset textAsset = (TextAsset)Resources.Load("trad" + languageCode);
            m_cachedTraduction = JSON.Parse(textAsset.text);
            m_cachedLanguage = DataManager.Instance.SettingData.CurrentLanguage;
            return m_cachedTraduction;
        }

        /// <summary>
        /// Replaces each marker symbol with "#" and the six-digit RGB hex of its Library colour,
        /// working through the markers one after another. A null input logs an error and returns an
        /// empty string.
        /// </summary>
        public string RewriteDescription(string text)
        {
            if (text == null)
            {
                Debug.LogError("ERROR, text can't be found");
                return "";
            }
            #region Share color balise

            //Pion
            if (text.Contains("&"))
            {
                // For example, with PawnColor pure red, "a&b" becomes "a#FF0000b". Inserted hex
                // digits and "#" are not markers, so later replacements leave them untouched.
                text = text.Replace("&", "#" + ColorUtility.ToHtmlStringRGB(Library.Instance.PawnColor));
            }

            //Cavalier
            if (text.Contains("|"))
            {
                text = text.Replace("|", "#" + ColorUtility.ToHtmlStringRGB(Library.Instance.KnightColor));
            }

            //Fou
            if (text.Contains("∏"))
            {
                text = text.Replace("∏", "#" + ColorUtility.ToHtmlStringRGB(Library.Instance.BishopColor));
            }

            //Tour
            if (text.Contains("°"))
            {
                text = text.Replace("°", "#" + ColorUtility.ToHtmlStringRGB(Library.Instance.RookColor));
            }

            //Roi
            if (text.Contains("£"))
            {
                text = text.Replace("£", "#" + ColorUtility.ToHtmlStringRGB(Library.Instance.KingColor));
            }

            //Reine
            if (text.Contains("^"))
            {
                text = text.Replace("^", "#" + ColorUtility.ToHtmlStringRGB(Library.Instance.QueenColor));
            }

            //Argent
            if (text.Contains("*"))
            {
                text = text.Replace("*", "#" + ColorUtility.ToHtmlStringRGB(Library.Instance.MoneyColor));
            }

            //Bois
            if (text.Contains("§"))
            {
                text = text.Replace("§", "#" + ColorUtility.ToHtmlStringRGB(Library.Instance.WoodenColor));
            }
            //OR
            if (text.Contains("_"))
            {
                text = text.Replace("_", "#" + ColorUtility.ToHtmlStringRGB(Library.Instance.GoldenColor));
            }
            //Argent
            if (text.Contains("¨"))
            {
                text = text.Replace("¨", "#" + ColorUtility.ToHtmlStringRGB(Library.Instance.SilverColor));
            }

            //White tile

            if (text.Contains("€"))
            {
                text = text.Replace("€", "#" + ColorUtility.ToHtmlStringRGB(Library.Instance.WhiteTileColor));
            }
            //Black tile

            if (text.Contains("~"))
            {
                text = text.Replace("~", "#" + ColorUtility.ToHtmlStringRGB(Library.Instance.BlackTileColor));
            }


            //Special piece
            if (text.Contains("}"))
            {
                text = text.Replace("}", "#" + ColorUtility.ToHtmlStringRGB(Library.Instance.SpecialPiece));
            }

            //Promotion
            if (text.Contains("@"))
            {
                text = text.Replace("@", "#" + ColorUtility.ToHtmlStringRGB(Library.Instance.PromotionColor));
            }

            //Chance

            if (text.Contains("Ø"))
            {
                text = text.Replace("Ø", "#" + ColorUtility.ToHtmlStringRGB(Library.Instance.ChanceColor));
            }

            //Commun
            if (text.Contains("‡"))
            {
                // The four rarity markers use the MainColor for COMMON, RARE, EPIC and LEGENDARY
                // from ColorPerRarity.
                text = text.Replace("‡", "#" + ColorUtility.ToHtmlStringRGB(Library.Instance.ColorPerRarity[Rarity.COMMON].MainColor));
            }

            //Rare
            if (text.Contains("∑"))
            {
                text = text.Replace("∑", "#" + ColorUtility.ToHtmlStringRGB(Library.Instance.ColorPerRarity[Rarity.RARE].MainColor));
            }

            //Epic
            if (text.Contains("π"))
            {
                text = text.Replace("π", "#" + ColorUtility.ToHtmlStringRGB(Library.Instance.ColorPerRarity[Rarity.EPIC].MainColor));
            }

            //Legendaire

            if (text.Contains("≈"))
            {
                text = text.Replace("≈", "#" + ColorUtility.ToHtmlStringRGB(Library.Instance.ColorPerRarity[Rarity.LEGENDARY].MainColor));
            }

            //Passer son tour

            if (text.Contains("µ"))
            {
                text = text.Replace("µ", "#" + ColorUtility.ToHtmlStringRGB(Library.Instance.WaitColor));
            }

            //Tile Shield

            if (text.Contains("æ"))
            {
                text = text.Replace("æ", "#" + ColorUtility.ToHtmlStringRGB(Library.Instance.ShieldTileColor));
            }

            //Tile Bless

            if (text.Contains("ƒ"))
            {
                text = text.Replace("ƒ", "#" + ColorUtility.ToHtmlStringRGB(Library.Instance.BlessTileColor));
            }

            //Tile TRAP

            if (text.Contains("◊"))
            {
                text = text.Replace("◊", "#" + ColorUtility.ToHtmlStringRGB(Library.Instance.TrapTileColor));
            }
            //Tile Gold

            if (text.Contains("∞"))
            {
                text = text.Replace("∞", "#" + ColorUtility.ToHtmlStringRGB(Library.Instance.GoldTileColor));
            }

            //Gambit

            if (text.Contains("√"))
            {
                text = text.Replace("√", "#" + ColorUtility.ToHtmlStringRGB(Library.Instance.GambitColor));
            }

            //Token Gambit

            if (text.Contains("∆"))
            {
                text = text.Replace("∆", "#" + ColorUtility.ToHtmlStringRGB(Library.Instance.TokenGambit));
            }

            //Chess

            if (text.Contains("∂"))
            {
                text = text.Replace("∂", "#" + ColorUtility.ToHtmlStringRGB(Library.Instance.ChessPieces));
            }

            //Phantom

            if (text.Contains("=ß"))
            {
                // This marker is the two-character pair "=ß". It becomes "=#" plus the phantom
                // tile hex, so a ß without "=" before it stays as it is.
                text = text.Replace("=ß", "=#" + ColorUtility.ToHtmlStringRGB(Library.Instance.PhantomTileColor));
            }

            //Land

            if (text.Contains("©"))
            {
                text = text.Replace("©", "#" + ColorUtility.ToHtmlStringRGB(Library.Instance.LandColor));
            }

            //ConsideredAs
            if (text.Contains("∫"))
            {
                text = text.Replace("∫", "#" + ColorUtility.ToHtmlStringRGB(Library.Instance.ConsideredAs));

            }

            #endregion


            return text;
        }

        /// <summary>
        /// Maps the language name from Steamworks SteamApps.GetCurrentGameLanguage to a Language
        /// value and stores it in SettingData.CurrentLanguage. Saving the setting and raising
        /// OnChangeLanguage are not done here.
        /// </summary>
        public void SetUpFirstLaunchCurrentLanguage()
        {
            string text = Steamworks.SteamApps.GetCurrentGameLanguage();

            Language language;

            switch (text)
            {
                case "french":
                    language = Language.FRANCAIS;
                    break;
                case "german":
                    language = Language.GERMAN;
                    break;
                case "spanish":
                    language = Language.SPANISH;
                    break;
                // Both "spanish" and "latam" map to SPANISH.
                case "latam":
                    language = Language.SPANISH;
                    break;
                case "japanese":
                    language = Language.JAPANESE;
                    break;
                case "schinese":
                    language = Language.SIMPLIFIED_CHINESE;
                    break;
                // "tchinese" also maps to SIMPLIFIED_CHINESE.
                case "tchinese":
                    language = Language.SIMPLIFIED_CHINESE;
                    break;
                case "korean":
                    language = Language.KOREAN;
                    break;
                case "russian":
                    language = Language.RUSSIAN;
                    break;
                case "brazilian":
                    language = Language.PORTUGUESE;
                    break;
                case "portuguese":
                    language = Language.PORTUGUESE;
                    break;
                case "turkish":
                    language = Language.TURKISH;
                    break;
                case "polish":
                    language = Language.POLISH;
                    break;
                // Any Steam language name not listed, including "english", falls back to ENGLISH.
                default:
                    language = Language.ENGLISH;
                    break;
            }

            // Because GetTraduction keys its cache on this setting, the next call reloads the
            // matching translation file.
            DataManager.Instance.SettingData.CurrentLanguage = language;

        }

    }



}
