/*
 * Keeps Form objects in a CollectionBase list; Add returns the form it was given, so calls can be
 * assigned directly.
 */
using System.Windows.Forms;
using System.Collections;
using Microsoft.Win32;

namespace tordeRio
{
	public class FormsCollection : CollectionBase
    {
        public Form Add(Form FormObject)
        {
            this.List.Add(FormObject);
            return FormObject;
        }

        public void Remove(Form FormObject)
        {
            this.List.Remove(FormObject);
        }
    }
}
