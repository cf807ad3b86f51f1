/*
 * Offers design-time drop-down suggestions for a string property, namely the tooltip keys listed
 * in an XML file that the edited component names. GetStandardValues gets the designer host from
 * the context. GetKeys picks a container and fetches the file path by the field name
 * "_TipXmlFile". FillList maps that path and collects the key text of each /root/tooltip node. The
 * keys come back sorted, and typed values outside the list are still accepted.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Xml;
using System.Web;
using System.Windows.Forms;
using System.IO;
using System.Web.UI;
using VelroRio.Reflection;
using VelroRio.Web;

namespace VelroRio.TypeEditors
{
    internal class ToolTipXMLKeysConverter : StringConverter
    {
        public ToolTipXMLKeysConverter() { }

        public override bool GetStandardValuesSupported(
                           ITypeDescriptorContext context)
        {
            // Standard values are offered only when a design-time context exists.
            return (context != null);
        }

        public override bool GetStandardValuesExclusive(
                           ITypeDescriptorContext context)
        {
            // The list is not exclusive, so the property grid still accepts a key typed by hand
            // that is missing from the file.
            return false;
        }

        public override StandardValuesCollection GetStandardValues(
                              ITypeDescriptorContext  context)
        {
            if (context  == null)
                return null;
 
            IDesignerHost host =
                  (IDesignerHost)context.GetService(typeof(IDesignerHost));
 
            if (host == null)
                return null;

            string[] xmlKeys = GetKeys(host, context.Instance);

            if (xmlKeys == null)
                return null;

            return new StandardValuesCollection(xmlKeys);        
        }

        private string[] GetKeys(IDesignerHost host, object instance)
        {
            IContainer container = host.Container;
            IComponent component = instance as IComponent;
            // A sited component's own container takes precedence over the host's container.
            if ((component != null) && (component.Site != null))
            {
                container = component.Site.Container;
            }
            if (container == null)
            {
                // Having no container gives a null result, so no suggestion list is shown, rather
                // than an empty one.
                return null;
            }

            string path = (string)VelroRio.Reflection.Reflection.GetClassFieldByName(instance, instance.GetType(), "_TipXmlFile", false);                         

            ArrayList items = new ArrayList();
            // A null or empty path skips reading, so an empty array is returned, not null.
            if (!string.IsNullOrEmpty(path))
            {
                FillList(items, path);
            }

            items.Sort(Comparer.Default);
            return (string[])items.ToArray(typeof(string));
        }


        private void FillList(ArrayList list, string path)
        {
            string fileLink = string.Empty;

            try
            {
                // If mapping throws, fileLink stays empty, File.Exists returns false for it, and
                // the list is left unchanged.
                fileLink = DesignTimeUtil.MapFile(path);
            }
            catch
            {
            }
            if (System.IO.File.Exists(fileLink))
            {
                XmlDocument doc = new XmlDocument();
                // With no resolver, external entities and DTDs referenced by the file are not
                // fetched.
                doc.XmlResolver = null;
                doc.Load(fileLink);

                XmlNodeList nodes = doc.SelectNodes("/root/tooltip");
                if (nodes == null)
                {
                    return;
                }
                for (int i = 0; i < nodes.Count; i++)
                {
                    string key = string.Empty;

                    try
                    {
                        // A tooltip node without a key child throws here and an empty string is
                        // added in its place, so every node adds exactly one entry.
                        key = nodes[i]["key"].InnerXml;
                    }
                    catch
                    {
                    }
                    list.Add(key);
                }
            }

            return;
        }

    }
}
