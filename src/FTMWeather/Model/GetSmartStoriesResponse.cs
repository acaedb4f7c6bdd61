using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;

namespace Sync.JALTALOR.FTMWeather.Model {
    /// <summary>
    /// GetSmartStoriesResponse
    /// </summary>
    [DataContract]
        public class GetSmartStoriesResponse : System.IEquatable<GetSmartStoriesResponse>
    { 
        /// <summary>
        /// Initializes a new instance of the <see cref="GetSmartStoriesResponse" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected GetSmartStoriesResponse() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="GetSmartStoriesResponse" /> class.
        /// </summary>
        /// <param name="list">one answer per request.</param>
        public GetSmartStoriesResponse(List<SmartStoryResponse> list = default(List<SmartStoryResponse>))
        {
            this.List = list;
        }
        
        /// <summary>
        /// one answer per request
        /// </summary>
        /// <value>one answer per request</value>
        [DataMember(Name="list", EmitDefaultValue=true)]
        public List<SmartStoryResponse> List { get; set; }
    
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>string presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class GetSmartStoriesResponse {\n");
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
            return this.Equals(input as GetSmartStoriesResponse);
        }

        /// <summary>
        /// Returns true if GetSmartStoriesResponse instances are equal
        /// </summary>
        /// <param name="input">Instance of GetSmartStoriesResponse to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(GetSmartStoriesResponse input)
        {
            if (input == null)
                return false;

            return 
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
                if (this.List != null)
                    hashCode = hashCode * 59 + this.List.GetHashCode();
                return hashCode;
            }
        }

    }

}
