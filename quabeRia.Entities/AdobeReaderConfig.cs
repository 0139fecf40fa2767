/*
 * Stores three on/off options and does nothing with them itself. Clone builds a new instance with
 * the same three flags. Because the flags are plain bools, changing a copy never changes the
 * original. ToString prints each flag by name with its value.
 */
using System;
using System.Xml.Serialization;
using Microsoft.Win32;

namespace quabeRia.Entities
{
    public class AdobeReaderConfig : ICloneable
    {
        private bool hideDocumentMessageBar;
        private bool hideNoSaveWarning;
        private bool highlightRequiredFields;

        public AdobeReaderConfig() {
        }

        public bool HideDocumentMessageBar
        {
            get
            {
                return hideDocumentMessageBar;
            }
            set
            {
                hideDocumentMessageBar = value;
            }
        }
        public bool HideNoSaveWarning
        {
            get
            {
                return hideNoSaveWarning;
            }
            set
            {
                hideNoSaveWarning = value;
            }
        }
        public bool HighlightRequiredFields
        {
            get
            {
                return highlightRequiredFields;
            }
            set
            {
                highlightRequiredFields = value;
            }
        }

        /// <summary>
        /// Flags are printed in declaration order as bool.ToString() text, such as True or False,
        /// separated by single spaces.
        /// </summary>
        public override string ToString()
        {
            return "AdobeReaderConfig { " + 
                "HideDocumentMessageBar : " + HideDocumentMessageBar.ToString() + " " +
                "HideNoSaveWarning : " + HideNoSaveWarning.ToString() + " " +
                "HighlightRequiredFields : " + HighlightRequiredFields.ToString();
        }

        /// <summary>
        /// The copy is returned as object, as ICloneable requires, so callers must cast it back to
        /// AdobeReaderConfig. The copy shares no state with its source.
        /// </summary>
        public object Clone()
        {
            return new AdobeReaderConfig() { 
                HideDocumentMessageBar = this.HideDocumentMessageBar,
                HideNoSaveWarning = this.HideNoSaveWarning,
                HighlightRequiredFields = this.HighlightRequiredFields
            };
        }
    }
}
