/*
 * Plain data holders for the cities database node, where CityList maps each database key to its
 * city details.
 */
using System.Collections.Generic;
using System;

namespace TalraVio.core.models
{
	/// <summary>
	/// City information.
	/// </summary>
	public class CityInfo
	{
		public string DefaultCity {
			get;
			set;
		}
		public Dictionary<string, CityDetails> CityList {
			get;
			set;
		}
	}

	/// <summary>
	/// Details about a city id.
	/// </summary>
	public class CityDetails
	{
		/// <summary>
		/// This is filled in from the CityList key after a query, because the stored details do not
		/// carry it.
		/// </summary>
		public string CityId {
			get;
			set;
		}
		public string City {
			get;
			set;
		}
		public bool IsEmissora {
			get;
			set;
		}
		/// <summary>
		/// CityList uses this as the group key when IsEmissora is false.
		/// </summary>
		public string ParentCity {
			get;
			set;
		}
		public int ChAnalog {
			get;
			set;
		}
		public float ChDigital {
			get;
			set;
		}
		public DateTime TransitionDate {
			get;
			set;
		}
	}
}
