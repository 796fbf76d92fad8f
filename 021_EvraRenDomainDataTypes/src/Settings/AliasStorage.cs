/*
 * Keeps two alias dictionaries, one keyed by string and one by graph data series identifier, for
 * data contract serialization.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using EvraRen.Domain.DataTypes.GraphData;

namespace EvraRen.Domain.DataTypes.Settings
{
    [DataContract]
    public class AliasStorage
    {
        public AliasStorage()
        {
            SetDefaults(new StreamingContext());
        }

        [DataMember]
        public Dictionary<string, string> PrimitiveAliases { get; private set; }

        [DataMember]
        public Dictionary<GraphDataSeriesIdentifier, string> GraphDataAliases { get; private set; }

        /// <summary>
        /// The data contract serializer does not run constructors, so this hook creates the empty
        /// dictionaries before members are read.
        /// </summary>
        [OnDeserializing]
        private void SetDefaults(StreamingContext context)
        {
            PrimitiveAliases = new Dictionary<string, string>();
            GraphDataAliases = new Dictionary<GraphDataSeriesIdentifier, string>();
        }
    }
}
