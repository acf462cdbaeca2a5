/*
 * Builds a menu tree for an application from the Menu element in an embedded XML resource whose Id
 * equals the application's numeric Id. Nested MenuItem elements become nested MenuItem objects
 * recursively.
 */
using Fennetix.Common.Core;
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Linq;

namespace Fennetix.Licensing.Constants
{
    public class Menu
    {
        public string Id { get; set; }
        public List<MenuItem> Items { get; set; } = new List<MenuItem>();

        public static Menu GetMenu(Application app)
        {

            // Single throws InvalidOperationException when no Menu has that Id, or when more than
            // one does.
            var xMenu = (from m in ResourceHelper.GetXMLDocument("ERP.Lic.Platform.xml", typeof(GlobalPlatform)).Descendants("Menu")
                        where m.Attribute("Id").Value == app.Id.ToString() select m).Single();

            var menu = new Menu
            {
                Id = app.Id.ToString()
            };

            foreach (var xItem in xMenu.Elements("MenuItem"))
            {
                menu.Items.Add(GetMenuItem(xItem));
            }

            return menu;
        }

        /// <summary>
        /// The Id, Text and Object attributes are required, and a missing one throws
        /// NullReferenceException. Description and Params become null when absent, and Icon and
        /// IconType are not set here.
        /// </summary>
        private static MenuItem GetMenuItem(XElement xItem)
        {
            var item = new MenuItem()
            {
                Id = xItem.Attribute("Id").Value,
                Text = xItem.Attribute("Text").Value,
                Description = xItem.Attribute("Description")?.Value,
                Object = xItem.Attribute("Object").Value,
                Params = xItem.Attribute("Params")?.Value
            };

            // Recurses depth-first, so the children at each level keep document order.
            foreach (var xChild in xItem.Elements("MenuItem"))
            {
                item.Items.Add(GetMenuItem(xChild));
            }

            return item;
        }
    }

    public class MenuItem
    {
        public string Id { get; set; }
        public string Text { get; set; }
        public string Description { get; set; }
        public string Icon { get; set; }
        public string IconType { get; set; }
        public string Object { get; set; }
        public string Params { get; set; }
        public List<MenuItem> Items { get; set; } = new List<MenuItem>();
    }
}
