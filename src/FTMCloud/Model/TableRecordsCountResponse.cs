using System;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;
namespace Sync.JALTALOR.FTMCloud.Model
{
    /// <summary>
    /// Holds a single record count. Equality and the hash depend only on that count.
    /// </summary>
    [DataContract]
    public class TableRecordsCountResponse : IEquatable<TableRecordsCountResponse>
    { 
        /// <summary>
        /// Initializes a new instance of the <see cref="TableRecordsCountResponse" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected TableRecordsCountResponse() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="TableRecordsCountResponse" /> class.
        /// </summary>
        /// <param name="recordsCount">RecordsCount (default to 0).</param>
        public TableRecordsCountResponse(int recordsCount = default(int))
        {
            // There is no range check, so a negative count is stored as given. With no argument,
            // the count is 0.
            this.RecordsCount = recordsCount;
        }
        
        /// <summary>
        /// Gets or Sets RecordsCount
        /// </summary>
        [DataMember(Name="recordsCount", EmitDefaultValue=true)]
        public int RecordsCount { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class TableRecordsCountResponse {\n");
            sb.Append("  RecordsCount: ").Append(RecordsCount).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            return this.Equals(input as TableRecordsCountResponse);
        }

        /// <summary>
        /// Returns true if TableRecordsCountResponse instances are equal
        /// </summary>
        /// <param name="input">Instance of TableRecordsCountResponse to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(TableRecordsCountResponse input)
        {
            if (input == null)
                return false;

            // An int is never null, so this whole expression reduces to RecordsCount ==
            // input.RecordsCount.
            return 
                (
                    this.RecordsCount == input.RecordsCount ||
                    (this.RecordsCount != null &&
                    this.RecordsCount.Equals(input.RecordsCount))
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
                // With count 5 the hash is 41 * 59 + 5 = 2424. The null test always passes,
                // because int cannot be null.
                int hashCode = 41;
                if (this.RecordsCount != null)
                    hashCode = hashCode * 59 + this.RecordsCount.GetHashCode();
                return hashCode;
            }
        }

    }

}
