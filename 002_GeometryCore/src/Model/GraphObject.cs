/*
 * The base of every model object. It holds the owner link, owned parts, dependents to recommit,
 * connections to other objects' points, and display flags. Visibility, selection and locking
 * combine along the owner chain, so hiding, selecting or locking a composite affects all its
 * parts. CommitChanges is the update path: it recalculates enabled connections, then recommits
 * each dependent, and a re-entry guard stops cycles. Clone relies on each subclass supplying
 * NewInstance and a Copy that calls base.Copy.
 */
using System;
using System.Collections.Generic;
using Geometry.Core.Model.Connections;

namespace Geometry.Core.Model
{
    /// <summary>
    /// This is the core class of the model.
    /// 
    /// Objects can be connected to points that belong to other objects.
    /// 
    /// </summary>
    public abstract class GraphObject
    {
        private readonly List<GraphObjectConnection> mConnections = new List<GraphObjectConnection>();
        private readonly List<GraphObject> mDependents = new List<GraphObject>();
        private GraphObject mOwner;
        private List<GraphObject> maParts = new List<GraphObject>();
        private bool mbCommittingChanges;
        private bool mbEnableConnections = true;
        private bool mbLocked;
        private bool mbSelected;
        private bool mbServingObject;
        private bool mbToolObject;
        private bool mbUnderConstruction;
        private bool mbVisible = true;
        private string msSubType = string.Empty;

        protected GraphObject()
        {
        }

        public virtual string Name
        {
            get { return string.Empty; }
            set { }
        }

        /// <summary>
        /// Follows Owner links up to the object with no owner; e.g. an angle's vertex returns the
        /// angle.
        /// </summary>
        public GraphObject TopOwner
        {
            get { return mOwner != null ? mOwner.TopOwner : this; }
        }

        public GraphObject Owner
        {
            get { return mOwner; }
            set { mOwner = value; }
        }

        public List<GraphObject> Dependents
        {
            get { return mDependents; }
        }

        public void RemoveDependent(GraphObject aObject)
        {
            mDependents.Remove(aObject);
        }

        public List<GraphObjectConnection> Connections
        {
            get { return mConnections; }
        }

        /// <summary>
        /// Asks each connection to drop this object. This object's own connection list is not
        /// cleared here.
        /// </summary>
        public void Disconnect()
        {
            foreach (GraphObjectConnection lConnection in mConnections)
            {
                lConnection.RemoveObject(this);
            }
        }

        public bool Visible
        {
            // Visible only if this object and every owner up the chain are visible. The setter
            // stores only this object's own flag.
            get { return mbVisible && (mOwner == null || mOwner.Visible); }
            set { mbVisible = value; }
        }

        public bool Selected
        {
            // Selected if this object or any owner is selected.
            get { return mbSelected || (mOwner != null && mOwner.Selected); }
            set { mbSelected = value; }
        }

        public bool EnableConnections
        {
            get { return mbEnableConnections; }
            set { mbEnableConnections = value; }
        }

        public bool IsToolObject
        {
            get { return mbToolObject; }
            set { mbToolObject = value; }
        }

        public bool IsServingObject
        {
            get { return mbServingObject; }
            set { mbServingObject = value; }
        }

        /// <summary>
        /// Locked if any owner in the chain is locked. Setting false does not unlock a part whose
        /// owner is locked.
        /// </summary>
        public bool IsLocked
        {
            get
            {
                if (Owner != null && Owner.IsLocked)
                {
                    return true;
                }
                return mbLocked;
            }
            set { mbLocked = value; }
        }

        public string SubType
        {
            get { return msSubType; }
            // Null is ignored, so SubType never becomes null.
            set
            {
                if (value != null)
                {
                    msSubType = value;
                }
            }
        }

        public bool IsUnderConstruction
        {
            get { return mbUnderConstruction; }
            set { mbUnderConstruction = value; }
        }

        /// <summary>
        /// NewInstance gives a fresh object of the same type, and Copy then fills it from this one.
        /// </summary>
        public GraphObject Clone()
        {
            GraphObject lCopy = NewInstance();
            lCopy.Copy(this);
            return lCopy;
        }

        public virtual void Copy(GraphObject aSource)
        {
            // Copies the source's effective visibility and lock, which include its owners' states.
            Visible = aSource.Visible;
            IsLocked = aSource.IsLocked;
            SubType = aSource.SubType;
        }

        public virtual List<GraphObject> Labels
        {
            get { return null; }
        }

        public virtual void CommitChanges()
        {
            // Stops a cycle, such as A depending on B and B on A, from recursing forever: the
            // inner call returns at once.
            if (mbCommittingChanges)
            {
                return;
            }
            mbCommittingChanges = true;

            if (EnableConnections)
            {
                foreach (GraphObjectConnection lConnection in Connections)
                {
                    // Only connections that are non-empty and enabled are recalculated.
                    if (!lConnection.IsEmpty && lConnection.Enabled)
                    {
                        lConnection.Recalc(this);
                    }
                }
            }

            foreach (GraphObject lDependent in Dependents)
            {
                lDependent.CommitChanges();
            }

            mbCommittingChanges = false;
        }

        public List<GraphObject> Parts
        {
            get { return maParts; }
        }

        /// <summary>
        /// Replaces Parts with a new empty list. Anyone still holding the old list keeps it.
        /// </summary>
        protected void ResetParts()
        {
            maParts = new List<GraphObject>();
        }

        #region Interface definition

        public abstract GraphObjectType Type { get; }

        #endregion

        #region Category Interface

        protected abstract GraphObject NewInstance();

        #endregion
    }
}
