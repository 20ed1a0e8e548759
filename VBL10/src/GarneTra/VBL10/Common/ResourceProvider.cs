/*
 * Re-applies a form's localized resources, looked up by the form's type, to the form and,
 * recursively, to every control nested under it, matching each resource entry by the control's
 * Name.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace GarneTra.VBL10.Common
{
    internal class ResourceProvider
    {
        private ComponentResourceManager resources = null;
        private Form _container = null;
        public ResourceProvider(Form container)
        {
            _container = container;
            resources = new ComponentResourceManager(container.GetType());
        }

        public void ApplyResourcesForForm()
        {
            ApplyResourcesForControl(_container);
        }
        public void ApplyResourcesForControl(Control parent)
        {
            resources.ApplyResources(parent, parent.Name);

            // Depth-first: each parent gets its resources before any of its children.
            foreach (Control child in parent.Controls)
            {
                ApplyResourcesForControl(child);
            }
        }

    }

}
