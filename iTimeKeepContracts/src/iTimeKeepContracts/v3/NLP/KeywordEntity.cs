/*
 * Entity made of keywords, shared by the location, organization and person entities.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace iTimeKeepContracts.v3.NLP
{
    public  abstract class KeywordEntity : EntityBase
    {
        public List<string> Keywords { get; set; } = new List<string>();

        public override string ToString()
        {
            var sb = new StringBuilder();
            foreach (var item in this.Keywords)
            {
                sb.Append(item+" ");
            }
            // Trim drops the trailing space left by the loop; an empty list yields an empty
            // string.
            return sb.ToString().Trim();
        }
    }
}
