using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;

namespace Sync.JALTALOR.FTMWeather.Model {
    /// <summary>
    /// SmartStoryRequest
    /// </summary>
    [DataContract]
        public class SmartStoryRequest : System.IEquatable<SmartStoryRequest>
    { 
        /// <summary>
        /// Initializes a new instance of the <see cref="SmartStoryRequest" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected SmartStoryRequest() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="SmartStoryRequest" /> class.
        /// </summary>
        /// <param name="rid">request id, given back in the answer.</param>
        /// <param name="placeName">place name.</param>
        /// <param name="factTypeId">fact type id.</param>
        /// <param name="latitude">latitude in degrees.</param>
        /// <param name="longitude">longitude in degrees.</param>
        /// <param name="date">date, yyyyMMdd.</param>
        public SmartStoryRequest(string rid = default(string), string placeName = default(string), int? factTypeId = default(int?), string latitude = default(string), string longitude = default(string), string date = default(string))
        {
            this.Rid = rid;
            this.PlaceName = placeName;
            this.FactTypeId = factTypeId;
            this.Latitude = latitude;
            this.Longitude = longitude;
            this.Date = date;
        }
        
        /// <summary>
        /// request id, given back in the answer
        /// </summary>
        /// <value>request id, given back in the answer</value>
        [DataMember(Name="rid", EmitDefaultValue=false)]
        public string Rid { get; set; }
        
        /// <summary>
        /// place name
        /// </summary>
        /// <value>place name</value>
        [DataMember(Name="placeName", EmitDefaultValue=false)]
        public string PlaceName { get; set; }
        
        /// <summary>
        /// fact type id
        /// </summary>
        /// <value>fact type id</value>
        [DataMember(Name="factTypeId", EmitDefaultValue=false)]
        public int? FactTypeId { get; set; }
        
        /// <summary>
        /// latitude in degrees
        /// </summary>
        /// <value>latitude in degrees</value>
        [DataMember(Name="latitude", EmitDefaultValue=false)]
        public string Latitude { get; set; }
        
        /// <summary>
        /// longitude in degrees
        /// </summary>
        /// <value>longitude in degrees</value>
        [DataMember(Name="longitude", EmitDefaultValue=false)]
        public string Longitude { get; set; }
        
        /// <summary>
        /// date, yyyyMMdd
        /// </summary>
        /// <value>date, yyyyMMdd</value>
        [DataMember(Name="date", EmitDefaultValue=false)]
        public string Date { get; set; }
    
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>string presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class SmartStoryRequest {\n");
            sb.Append("  Rid: ").Append(Rid).Append("\n");
            sb.Append("  PlaceName: ").Append(PlaceName).Append("\n");
            sb.Append("  FactTypeId: ").Append(FactTypeId).Append("\n");
            sb.Append("  Latitude: ").Append(Latitude).Append("\n");
            sb.Append("  Longitude: ").Append(Longitude).Append("\n");
            sb.Append("  Date: ").Append(Date).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }
        
        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            return this.Equals(input as SmartStoryRequest);
        }

        /// <summary>
        /// Returns true if SmartStoryRequest instances are equal
        /// </summary>
        /// <param name="input">Instance of SmartStoryRequest to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(SmartStoryRequest input)
        {
            if (input == null)
                return false;

            return 
                (
                    this.Rid == input.Rid ||
                    (this.Rid != null && this.Rid.Equals(input.Rid))
                ) && 
                (
                    this.PlaceName == input.PlaceName ||
                    (this.PlaceName != null && this.PlaceName.Equals(input.PlaceName))
                ) && 
                (
                    this.FactTypeId == input.FactTypeId ||
                    (this.FactTypeId != null && this.FactTypeId.Equals(input.FactTypeId))
                ) && 
                (
                    this.Latitude == input.Latitude ||
                    (this.Latitude != null && this.Latitude.Equals(input.Latitude))
                ) && 
                (
                    this.Longitude == input.Longitude ||
                    (this.Longitude != null && this.Longitude.Equals(input.Longitude))
                ) && 
                (
                    this.Date == input.Date ||
                    (this.Date != null && this.Date.Equals(input.Date))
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
                int hashCode = 41;
                if (this.Rid != null)
                    hashCode = hashCode * 59 + this.Rid.GetHashCode();
                if (this.PlaceName != null)
                    hashCode = hashCode * 59 + this.PlaceName.GetHashCode();
                if (this.FactTypeId != null)
                    hashCode = hashCode * 59 + this.FactTypeId.GetHashCode();
                if (this.Latitude != null)
                    hashCode = hashCode * 59 + this.Latitude.GetHashCode();
                if (this.Longitude != null)
                    hashCode = hashCode * 59 + this.Longitude.GetHashCode();
                if (this.Date != null)
                    hashCode = hashCode * 59 + this.Date.GetHashCode();
                return hashCode;
            }
        }

    }

}
