/*
 * Bundles a project's details object, a list of package part entries and an open data file stream,
 * and makes copies whose details come from Pdp's own cloning methods. Both clone methods start
 * from a shallow MemberwiseClone, so the copy shares the same ppiList instance with the original.
 * They then swap in a cloned details object and drop the stream reference, so the copy holds no
 * file.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace VeldaTro.Britenix.Portable.Library
{
    public class ProjectDistinct
    {
        public FileStream FileStreamQDF;
        public List<PackagePartInfo> ppiList;
        public ProjectDetailsPortable Pdp;

        public ProjectDistinct()
        {
            Pdp = new ProjectDetailsPortable();
            ppiList = new List<PackagePartInfo>();
        }
        public ProjectDistinct(string strUserNameStart)
        {
            Pdp = new ProjectDetailsPortable(strUserNameStart);
            ppiList = new List<PackagePartInfo>();
        }

        public ProjectDistinct CloneGlobal()
        {
            ProjectDistinct pdThis = (ProjectDistinct)MemberwiseClone();
            pdThis.Pdp = Pdp.CloneGlobal();
            pdThis.FileStreamQDF = null;
            return pdThis;
        }
        public ProjectDistinct CloneForData(bool excludeHidden)
        {
            ProjectDistinct pdThis = (ProjectDistinct)MemberwiseClone();
            pdThis.Pdp = Pdp.CloneForData(excludeHidden);
            pdThis.FileStreamQDF = null;
            return pdThis;
        }
        public void GlobalReplace(ProjectDistinct pdNewGlobal)
        {
            Pdp.GlobalReplace(pdNewGlobal.Pdp);
        }

        public void ClearAll()
        {
            // Only this object's reference is dropped here; ppiList keeps its entries.
            FileStreamQDF = null;
            Pdp.ClearAll();
        }
    }
}
