/*
 * Reads one ID, name and description record from an XML node through XMLDataHelper.Parse, passing
 * 0 or an empty string as each default.
 */
using UnityEngine;
using System.Xml;
using cybeZo.Helper;

namespace evvaRa.Charactor.ConcreteCharactor.DynamicCharactor
{
	public class DynamicCharactorDataString
	{
#region properties
		public int ID{ get; set;}
		public string Name{ get; set;}
		public string Des{ get; set;}
#endregion

#region constructor
		public DynamicCharactorDataString (XmlNode node)
		{
			this.ID = (int)XMLDataHelper.Parse(node, "ID", 0);
			this.Name = (string)XMLDataHelper.Parse(node, "Name", string.Empty);
			// Des takes the node's Description entry.
			this.Des = (string)XMLDataHelper.Parse(node, "Description", string.Empty);
		}
#endregion
	}
}
