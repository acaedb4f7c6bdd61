using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.IO;

namespace Sync.JALTALOR.AlbumWalkGallery.Model {
    /// <summary>
    /// BaseNodeProperties
    /// </summary>
    [DataContract]
    public class BaseNodeProperties :  System.IEquatable<BaseNodeProperties>
    {
        /// <summary>
        /// Gets or Sets ObjectType
        /// </summary>
        [DataMember(Name="objectType", EmitDefaultValue=true)]
        public ObjectTypeEnum ObjectType { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseNodeProperties" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected BaseNodeProperties() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="BaseNodeProperties" /> class.
        /// </summary>
        /// <param name="serverId">идентификатор ноды на сервере.</param>
        /// <param name="clientId">идентификатор ноды на устройстве.</param>
        /// <param name="objectType">ObjectType</param>
        /// <param name="version">версия ноды на сервере.</param>
        /// <param name="noChanges">указывает, что внутри ноды нет изменений, опционально.</param>
        public BaseNodeProperties(string serverId = default(string), string clientId = default(string), ObjectTypeEnum objectType = default(ObjectTypeEnum), long? version = default(long?), bool? noChanges = default(bool?))
        {

            // to ensure "clientId" is required (not null)
            if (clientId == null) {
                // Only clientId is checked. serverId, version and noChanges may be null, and
                // objectType defaults to 0, which matches none of the members 1 to 9.
                throw new System.IO.InvalidDataException("clientId is a required property for BaseNodeProperties and cannot be null");
            }
            else
            {
                this.ClientId = clientId;
            }
            this.ObjectType = objectType;
            this.ServerId = serverId;
            this.Version = version;
            this.NoChanges = noChanges;
        }
        
        /// <summary>
        /// идентификатор ноды на сервере
        /// </summary>
        /// <value>идентификатор ноды на сервере</value>
        [DataMember(Name="serverId", EmitDefaultValue=false)]
        public string ServerId { get; set; }

        /// <summary>
        /// идентификатор ноды на устройстве
        /// </summary>
        /// <value>идентификатор ноды на устройстве</value>
        [DataMember(Name="clientId", EmitDefaultValue=true)]
        public string ClientId { get; set; }

        /// <summary>
        /// версия ноды на сервере
        /// </summary>
        /// <value>версия ноды на сервере</value>
        [DataMember(Name="version", EmitDefaultValue=false)]
        public long? Version { get; set; }

        /// <summary>
        /// указывает, что внутри ноды нет изменений, опционально
        /// </summary>
        /// <value>указывает, что внутри ноды нет изменений, опционально</value>
        [DataMember(Name="noChanges", EmitDefaultValue=false)]
        public bool? NoChanges { get; set; }
    
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>string presentation of the object</returns>
        public override string ToString()
        {
            // Multi-line text for logs. A null field prints nothing after its colon.
            var sb = new StringBuilder();
            sb.Append("class BaseNodeProperties {\n");
            sb.Append("  ServerId: ").Append(ServerId).Append("\n");
            sb.Append("  ClientId: ").Append(ClientId).Append("\n");
            sb.Append("  ObjectType: ").Append(ObjectType).Append("\n");
            sb.Append("  Version: ").Append(Version).Append("\n");
            sb.Append("  NoChanges: ").Append(NoChanges).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Newtonsoft.Json follows the DataMember names and EmitDefaultValue flags. Keys are
            // camelCase. serverId, version and noChanges are left out when null, while clientId
            // and objectType are always written. ObjectType is written as its EnumMember string,
            // for example "APVAlbum".
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }
        
        /// <summary>
        /// Gets or Sets ObjectType
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum ObjectTypeEnum
        {
            
            /// <summary>
            /// Enum APVPerson for value: APVPerson
            /// </summary>
            [EnumMember(Value = "APVPerson")]
            APVPerson = 1,
            
            /// <summary>
            /// Enum APVAlbum for value: APVAlbum
            /// </summary>
            [EnumMember(Value = "APVAlbum")]
            APVAlbum = 2,
            
            /// <summary>
            /// Enum APVStory for value: APVStory
            /// </summary>
            [EnumMember(Value = "APVStory")]
            APVStory = 3,
            
            /// <summary>
            /// Enum APVSpot for value: APVSpot
            /// </summary>
            [EnumMember(Value = "APVSpot")]
            APVSpot = 4,
            
            /// <summary>
            /// Enum APVAudioTrack for value: APVAudioTrack
            /// </summary>
            [EnumMember(Value = "APVAudioTrack")]
            APVAudioTrack = 5,
            
            /// <summary>
            /// Enum APVContainer for value: APVContainer
            /// </summary>
            [EnumMember(Value = "APVContainer")]
            APVContainer = 6,
            
            /// <summary>
            /// Enum APVAudioFragment for value: APVAudioFragment
            /// </summary>
            [EnumMember(Value = "APVAudioFragment")]
            APVAudioFragment = 7,
            
            /// <summary>
            /// Enum APVPersonLink for value: APVPersonLink
            /// </summary>
            [EnumMember(Value = "APVPersonLink")]
            APVPersonLink = 8,
            
            /// <summary>
            /// Enum RootNode for value: RootNode
            /// </summary>
            [EnumMember(Value = "RootNode")]
            RootNode = 9
            
        }
    
        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            // An argument that is null or not a BaseNodeProperties compares unequal.
            return this.Equals(input as BaseNodeProperties);
        }

        /// <summary>
        /// Returns true if BaseNodeProperties instances are equal
        /// </summary>
        /// <param name="input">Instance of BaseNodeProperties to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(BaseNodeProperties input)
        {
            if (input == null)
                return false;

            // All five fields must match. Two nulls count as equal, and strings compare ordinally,
            // case included.
            return 
                (
                    this.ServerId == input.ServerId ||
                    (this.ServerId != null && this.ServerId.Equals(input.ServerId))
                ) && 
                (
                    this.ClientId == input.ClientId ||
                    (this.ClientId != null && this.ClientId.Equals(input.ClientId))
                ) && 
                (
                    this.ObjectType == input.ObjectType ||
                    (this.ObjectType.Equals(input.ObjectType))
                ) && 
                (
                    this.Version == input.Version ||
                    (this.Version != null && this.Version.Equals(input.Version))
                ) && 
                (
                    this.NoChanges == input.NoChanges ||
                    (this.NoChanges != null && this.NoChanges.Equals(input.NoChanges))
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            unchecked // Overflow is fine, just wrap
            {
                // Start at 41, then for each non-null field in the order below multiply by 59 and
                // add its hash. Null fields are skipped, not counted as zero. It uses the same
                // fields as Equals, so equal instances hash alike. Example: with only ObjectType
                // set, to APVAlbum (2), the hash is 41 * 59 + 2 = 2421.
                int hashCode = 41;
                if (this.ServerId != null)
                    hashCode = hashCode * 59 + this.ServerId.GetHashCode();
                if (this.ClientId != null)
                    hashCode = hashCode * 59 + this.ClientId.GetHashCode();
                // ObjectType is a value type and always contributes, even at its default.
                hashCode = hashCode * 59 + this.ObjectType.GetHashCode();
                if (this.Version != null)
                    hashCode = hashCode * 59 + this.Version.GetHashCode();
                if (this.NoChanges != null)
                    hashCode = hashCode * 59 + this.NoChanges.GetHashCode();
                return hashCode;
            }
        }

    }

}
