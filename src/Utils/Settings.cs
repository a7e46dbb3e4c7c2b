/*
 * Reads and writes four integer settings (volume, fullscreen flag, window width and height) as
 * attributes of the first settings element in Settings.xml in the working directory. Load returns
 * them in that order, or null when the file is missing. Save changes one named value, and SaveAll
 * writes all four. Both write methods create the file with a root element holding a settings
 * element when it does not yet exist.
 */
using System;
using System.Linq;
using System.Xml;
using System.IO;

namespace Tile_Engine.Utils
{
    public static class Settings
    {
        /// <summary>
        /// Fallback values in the same order Load returns: volume, fullscreen, width, height.
        /// </summary>
        public static readonly int[] defaults = { 10, 0, 800, 600 };

        public static int[] Load()
        {
            if (File.Exists(Directory.GetCurrentDirectory() + "/Settings.xml"))
            {
                XmlDocument xmlDoc = new XmlDocument();
                // With a null resolver, external resources referenced from the XML are not fetched
                // while loading.
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(Directory.GetCurrentDirectory() + "/Settings.xml");

                // Only the first settings element is read; if there is none, the cast null leads
                // to an exception on the next access.
                XmlElement elem = (XmlElement) xmlDoc.GetElementsByTagName("settings")[0];

                XmlAttribute volumeAttr = elem.Attributes["Volume"];
                XmlAttribute fullscreenAttr = elem.Attributes["Fullscreen"];

                XmlAttribute windWidth = elem.Attributes["windowWidth"];
                XmlAttribute windHeight = elem.Attributes["windowHeight"];

                // Every attribute must be present and hold an integer, otherwise parsing throws.
                int[] retVal = {int.Parse(volumeAttr.Value), int.Parse(fullscreenAttr.Value), int.Parse(windWidth.Value), int.Parse(windHeight.Value)};

                return retVal;

            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Updates one attribute by name and rewrites the file; an unknown name changes nothing but
        /// the file is still saved.
        /// </summary>
        public static void Save(String name, int value)
        {
            if (File.Exists(Directory.GetCurrentDirectory() + "/Settings.xml"))
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(Directory.GetCurrentDirectory() + "/Settings.xml");

                XmlElement elem = (XmlElement)xmlDoc.GetElementsByTagName("settings")[0];

                switch (name)
                {
                    case "Volume": elem.Attributes["Volume"].Value = value.ToString(); break;
                    case "Fullscreen": elem.Attributes["Fullscreen"].Value = value.ToString(); break;
                    case "windowWidth": elem.Attributes["windowWidth"].Value = value.ToString(); break;
                    case "windowHeight": elem.Attributes["windowHeight"].Value = value.ToString(); break;
                }

                xmlDoc.Save(Directory.GetCurrentDirectory() + "/Settings.xml");
            }
            else
            {
                // With no file, the defaults are written first, which creates it, so the recursive
                // call then takes the branch above.
                SaveAll(defaults[0], defaults[1], defaults[2], defaults[3]);
                Save(name, value);
            }
        }


        /// <summary>
        /// Overwrites all four values, or builds a new document with them when the file is missing.
        /// </summary>
        public static void SaveAll(int volume, int fullscreen, int windowWidth, int windowHeight)
        {
            if (File.Exists(Directory.GetCurrentDirectory() + "/Settings.xml"))
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(Directory.GetCurrentDirectory() + "/Settings.xml");

                XmlElement elem = (XmlElement)xmlDoc.GetElementsByTagName("settings")[0];

                // Existing attributes are written by position, so the file must keep them in the
                // order Volume, Fullscreen, windowWidth, windowHeight, as the branch below creates
                // them.
                elem.Attributes[0].Value = volume.ToString();
                elem.Attributes[1].Value = fullscreen.ToString();
                elem.Attributes[2].Value = windowWidth.ToString();
                elem.Attributes[3].Value = windowHeight.ToString();

                xmlDoc.Save(Directory.GetCurrentDirectory() + "/Settings.xml");
            }
            else
            {
                // The new document has no XML declaration: a root element holding one settings
                // element with the four attributes.
                XmlDocument xmlDoc = new XmlDocument();

                XmlElement root = xmlDoc.CreateElement("root");
                XmlElement elem = xmlDoc.CreateElement("settings");

                XmlAttribute volumeAttr = xmlDoc.CreateAttribute("Volume");
                XmlAttribute fullscreenAttr = xmlDoc.CreateAttribute("Fullscreen");
                XmlAttribute windWidth = xmlDoc.CreateAttribute("windowWidth");
                XmlAttribute windHeight = xmlDoc.CreateAttribute("windowHeight");

                elem.Attributes.Append(volumeAttr);
                elem.Attributes.Append(fullscreenAttr);
                elem.Attributes.Append(windWidth);
                elem.Attributes.Append(windHeight);

                elem.Attributes["Volume"].Value = volume.ToString();
                elem.Attributes["Fullscreen"].Value = fullscreen.ToString();
                elem.Attributes["windowWidth"].Value = windowWidth.ToString(); 
                elem.Attributes["windowHeight"].Value = windowHeight.ToString();

                root.AppendChild(elem);
                xmlDoc.AppendChild(root);
                xmlDoc.Save(Directory.GetCurrentDirectory() + "/Settings.xml");
            }
        }

    }
}
