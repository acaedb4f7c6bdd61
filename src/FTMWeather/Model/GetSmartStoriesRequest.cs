using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;

namespace Sync.JALTALOR.FTMWeather.Model {
    /// <summary>
    /// GetSmartStoriesRequest
    /// </summary>
    [DataContract]
        public class GetSmartStoriesRequest : System.IEquatable<GetSmartStoriesRequest>
    { 
        /// <summary>
        /// Initializes a new instance of the <see cref="GetSmartStoriesRequest" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected GetSmartStoriesRequest() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="GetSmartStoriesRequest" /> class.
        /// </summary>
        /// <param name="culture">culture name of the stories' language.</param>
        /// <param name="list">one request per fact.</param>
        public GetSmartStoriesRequest(string culture = default(string), List<SmartStoryRequest> list = default(List<SmartStoryRequest>))
        {
            this.Culture = culture;
            this.List = list;
        }
        
        /// <summary>
        /// culture name of the stories' language
        /// </summary>
        /// <value>culture name of the stories' language</value>
        [DataMember(Name="culture", EmitDefaultValue=false)]
        public string Culture { get; set; }
        
        /// <summary>
        /// one request per fact
        /// </summary>
        /// <value>one request per fact</value>
        [DataMember(Name="list", EmitDefaultValue=true)]
        public List<SmartStoryRequest> List { get; set; }
    
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>string presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class GetSmartStoriesRequest {\n");
            sb.Append("  Culture: ").Append(Culture).Append("\n");
            sb.Append("  List: ").Append(List).Append("\n");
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
            return this.Equals(input as GetSmartStoriesRequest);
        }

        /// <summary>
        /// Returns true if GetSmartStoriesRequest instances are equal
        /// </summary>
        /// <param name="input">Instance of GetSmartStoriesRequest to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(GetSmartStoriesRequest input)
        {
            if (input == null)
                return false;

            return 
                (
                    this.Culture == input.Culture ||
                    (this.Culture != null && this.Culture.Equals(input.Culture))
                ) && 
                (
                    this.List == input.List ||
                    this.List != null &&
                    input.List != null &&
                    this.List.SequenceEqual(input.List)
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
                if (this.Culture != null)
                    hashCode = hashCode * 59 + this.Culture.GetHashCode();
                if (this.List != null)
                    hashCode = hashCode * 59 + this.List.GetHashCode();
                return hashCode;
            }
        }

    }

}
