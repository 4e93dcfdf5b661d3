/*
 * Holds an app version and build. ToString formats them as, for example, "Version:2.1 Build:45".
 */
using System;

namespace iTimeKeep.Client
{
    public class iTimeKeepMeta
    {
        public string Version { get; set; }
        public string Build { get; set; }

        public override string ToString()
        {

            return string.Format("Version:{0} Build:{1}", Version, Build);
        }
    }
}
