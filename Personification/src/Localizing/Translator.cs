using System.Resources;
using System.Globalization;
using System.Windows.Forms;

namespace Localizing
{
	internal class Translator
    {
        #region Fields
        public static ResourceManager resMan = null;
        public static CultureInfo currentCulture = CultureInfo.CurrentCulture;
        #endregion
        #region Methods
        /// <summary>
        /// Walks the controls recursively and sets each Text from the resource "&lt;Name&gt;.Text",
        /// and the form's title from "$this.Text". A missing key leaves the text unchanged, and
        /// resMan must be set before the call.
        /// </summary>
        public static void Translate(Control.ControlCollection conteiner)
        {
            foreach(Control t in conteiner)
            {
                string resourceKey = t.Name + ".Text";
                string translation = resMan.GetString(resourceKey , currentCulture);
                if(translation != null)
                    t.Text = translation;
                if(t.HasChildren)
                    Translate(t.Controls);
            }
            string title = resMan.GetString("$this.Text" , currentCulture);
            if(title != null && conteiner.Owner is Form)
                conteiner.Owner.Text = title;
        }
        #endregion

    }

}	
