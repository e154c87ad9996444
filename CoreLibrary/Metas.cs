using System.Collections.Generic;
using System.Linq;

namespace CoreLibrary
{
    /// <summary>
    /// The sample's metadata.
    /// </summary>
    public class Metas
    {
        public List<Meta> MetaList { get; set; } = new List<Meta>();

        /// <summary>
        /// A deep copy: every Meta is copied too, so edits in the clone leave the original as it was.
        /// </summary>
        public static Metas Clone(Metas metas)
        {
            return new Metas { MetaList = metas.MetaList.Select(meta => new Meta(meta.Name, meta.Value)).ToList() };
        }
    }
}
