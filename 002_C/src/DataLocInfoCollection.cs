/*
 * Collects data locations, reports the highest location in use, and copies itself item by item.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace VeldaTro.Britenix.Portable.Library
{
    [DataContract]
    [XmlSerializerFormat]
    public class DataLocInfoCollection : List<DataLocInfo>
    {
        public event EventHandler EhDataLocsChanged;

        public DataLocInfoCollection() : base() { }

        /// <summary>
        /// Raises EhDataLocsChanged only when this is called; adding or removing items does not
        /// raise it.
        /// </summary>
        public void DataLocsChanged()
        {
            if (EhDataLocsChanged != null)
                EhDataLocsChanged(this, new EventArgs());
        }
        /// <summary>
        /// Returns the largest DataLocation, or 0 for an empty list.
        /// </summary>
        public int LocationLastUsed()
        {
            int iMax = 0;

            foreach (DataLocInfo dli in this)
            {
                if (dli.DataLocation > iMax)
                    iMax = dli.DataLocation;
            }

            return iMax;
        }

        #region Clone
        /// <summary>
        /// The copy clones each item, but the new collection starts with no event subscribers.
        /// </summary>
        public DataLocInfoCollection Clone()
        {
            DataLocInfoCollection dlic = new DataLocInfoCollection();

            foreach (DataLocInfo dli in this)
                dlic.Add(dli.Clone());

            return dlic;
        }
        #endregion
    }
}
