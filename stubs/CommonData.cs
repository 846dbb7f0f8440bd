// Stand-in for the host's object model libraries: the tree of groups, subgroups, sites and logging
// functions, and the data that a site holds.
using System.Collections.Generic;
using DalleRex.CommonData;

namespace DalleRex.CommonData
{
	public enum ObjectType
	{
		ROOT,
		GROUP,
		SUBGROUP,
		SITE,
		LOGGINGFUNCTION,
	}

	/// <summary>
	/// A node of the tree; it joins its parent's children when made.
	/// </summary>
	public class PWObject
	{
		public PWObject(PWObject a_objParent, string a_strName, ObjectType a_Type, object a_objData)
		{
			Parent = a_objParent;
			Name = a_strName;
			DataObjectType = a_Type;
			Children = new List<PWObject>();
			if (a_objParent != null)
				a_objParent.Children.Add(this);
		}

		public PWObject Parent { get; private set; }
		public string Name { get; private set; }
		public ObjectType DataObjectType { get; private set; }
		public List<PWObject> Children { get; private set; }
	}

	public class PDAPWObject : PWObject
	{
		public PDAPWObject(PWObject a_objParent, string a_strName, ObjectType a_Type, object a_objData)
			: base(a_objParent, a_strName, a_Type, a_objData)
		{
		}
	}
}

namespace DalleRex.CommonLib
{
	public enum EventDataBlockTypes
	{
		MAIN,
	}

	/// <summary>
	/// A site's logger settings, one Name=Value line each.
	/// </summary>
	public class LoggerConfig
	{
		public LoggerConfig(PWObject a_objSite, string[] a_strLines)
		{
			Site = a_objSite;
			Lines = a_strLines;
			foreach (string strLine in a_strLines)
			{
				if (strLine.StartsWith("LoggerFamily="))
					LoggerFamily = strLine.Substring("LoggerFamily=".Length);
			}
		}

		public PWObject Site { get; private set; }
		public string LoggerFamily { get; private set; }
		public string[] Lines { get; private set; }
	}

	public class EventData
	{
		public EventData(PWObject a_objSite, string[] a_strEvents)
		{
			Site = a_objSite;
			Events = a_strEvents;
		}

		public PWObject Site { get; private set; }
		public string[] Events { get; private set; }
	}

	public class LoggingFunction
	{
		public LoggingFunction(PWObject a_objSite, string a_strName, string[] a_strReadings)
		{
			Site = a_objSite;
			Name = a_strName;
			Readings = a_strReadings;
		}

		public PWObject Site { get; private set; }
		public string Name { get; private set; }
		public string[] Readings { get; private set; }
	}
}
