using System.Collections.Generic;
using System.Numerics;

namespace CoreLibrary
{
    /// <summary>
    /// A connector: a data file attached at 1-based 3D points of the map. DataName tells the
    /// connectors apart, since the views give it to their markers as Uid.
    /// </summary>
    public class AttachedData
    {
        public string DataName { get; set; } = "";
        public string FilePath { get; set; } = "";
        public string Description { get; set; } = "";
        public List<Vector3> AttachmentPoints { get; set; } = new List<Vector3>();
    }
}
