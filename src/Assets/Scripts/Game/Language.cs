using UnityEngine;

namespace LanvoRix
{
    /// <summary>
    /// A language the game has a text file for in its Resources folder.
    /// </summary>
    public class Language
    {
        private Language(CIGEnums.ELanguage id)
        {
            Id = id;
        }

        public CIGEnums.ELanguage Id { get; private set; }

        /// <summary>
        /// The name of the language's text file, as Localization reads it.
        /// </summary>
        public string Name
        {
            get { return Id.ToString(); }
        }

        /// <summary>
        /// The language, or null when the game has no text for it.
        /// </summary>
        public static Language Get(CIGEnums.ELanguage id)
        {
            return Resources.Load(id.ToString()) is TextAsset ? new Language(id) : null;
        }
    }
}
