/*
 * Base class for a link between graph objects. It keeps an ordered list of the objects it links
 * and adds itself to each object's Connections list, so the link can be found from either side.
 * Subclasses give each list position a role, record offsets in RecalcMetrics and apply them again
 * in Recalc. The defaults here do nothing, report the connection as empty and treat no object as
 * dependent.
 */
using System;
using System.Collections.Generic;

namespace Geometry.Core.Model.Connections
{
	public class GraphObjectConnection
	{
		public virtual bool Enabled
		{
			get { return mbEnabled; }
			set { mbEnabled = value; }
		}

		public GraphObjectConnection (GraphObjectConnectionType aType)
		{
			mType = aType;
		}

		public GraphObjectConnectionType Type
		{
			get { return mType; }
		}

		public List<GraphObject> Objects
		{
			get { return mObjects; }
			set { mObjects = value; }
		}

		public virtual List<GraphObject> DeadObjects
		{
			get { return null; }
		}

		/// <summary>
		/// Both lists are checked first, so adding the same object twice still leaves one entry on
		/// each side.
		/// </summary>
		public virtual void AddObject ( GraphObject aObject )
		{
			if (aObject.Connections.IndexOf (this) < 0)
				aObject.Connections.Add (this);

			if (Objects.IndexOf (aObject) < 0)
				Objects.Add (aObject);
		}

		/// <summary>
		/// There are no duplicate checks here, so an object that is already present gets a second
		/// entry in both lists.
		/// </summary>
		public void AddObjectAt ( GraphObject aObject, int aiIndex )
		{
			aObject.Connections.Add (this);
			Objects.Insert (aiIndex, aObject);
		}

		/// <summary>
		/// Only this connection's list changes; the object still lists this connection in its own
		/// Connections.
		/// </summary>
		public void RemoveObject ( GraphObject aObject )
		{
			mObjects.Remove (aObject);
		}

		/// <summary>
		/// Reverses the registration done in AddObject; mObjects is kept, so the connection still
		/// knows its objects afterwards.
		/// </summary>
		public void Disconnect ()
		{
			if (mObjects != null)
			{
				foreach (GraphObject obj in mObjects)
					obj.Connections.Remove (this);
			}
		}

		public virtual void Recalc ( GraphObject aChangedObject )
		{

		}

		public virtual void RecalcMetrics ()
		{

		}

		public virtual bool IsEmpty
		{
			get { return true; }
		}

		public virtual bool IsDependentObject ( GraphObject aObject )
		{
			return false;
		}

		/// <summary>
		/// Returns true when any part of aObject is dependent, without testing aObject itself.
		/// </summary>
		public bool IsDependentOwner ( GraphObject aObject )
		{
			if (aObject.Parts != null)
			{
				foreach (GraphObject obj in aObject.Parts)
				{
					if (IsDependentObject (obj))
						return true;
				}
			}

			return false;
		}

		public bool IsMasterObject ( GraphObject aObject )
		{
			return (!IsDependentObject (aObject) && Objects.IndexOf (aObject) >= 0);
		}

		public virtual bool IsSnappingConnection ( GraphObject aObj1, GraphObject aObj2 )
		{
			return false;
		}

		public virtual bool BreakAutomatically
		{
			get { return true; }
		}

		/// <summary>
		/// Returns the first line in list order, or null; GetPolygon works the same way for
		/// polygons.
		/// </summary>
		protected LineGraphObject GetLine ()
		{
			if (Objects != null)
			{
				foreach (GraphObject obj in Objects)
				{
					if (obj is LineGraphObject)
						return obj as LineGraphObject;
				}
			}

			return null;
		}

		protected PolygonGraphObject GetPolygon ()
		{
			if (Objects != null)
			{
				foreach (GraphObject obj in Objects)
				{
					if (obj is PolygonGraphObject)
						return obj as PolygonGraphObject;
				}
			}

			return null;
		}


		private readonly GraphObjectConnectionType		mType;
		private List<GraphObject>						mObjects = new List<GraphObject> ();
		private bool									mbEnabled = true;
	}

}
