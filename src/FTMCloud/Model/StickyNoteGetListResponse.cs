using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Sync.JALTALOR.FTMCloud.Model
{
    /// <summary>
    /// Answer of GET documents/{syncId}/sticky-notes.
    /// </summary>
    [DataContract]
    public class StickyNoteGetListResponse : IEquatable<StickyNoteGetListResponse>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StickyNoteGetListResponse" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected StickyNoteGetListResponse() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="StickyNoteGetListResponse" /> class.
        /// </summary>
        /// <param name="notes">notes.</param>
        public StickyNoteGetListResponse(List<StickyNoteItem> notes = default(List<StickyNoteItem>))
        {
            this.Notes = notes;
        }
        
        /// <summary>
        /// Gets or Sets Notes
        /// </summary>
        [DataMember(Name="notes", EmitDefaultValue=false)]
        public List<StickyNoteItem> Notes { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class StickyNoteGetListResponse {\n");
            sb.Append("  Notes: ").Append(Notes).Append("\n");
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
            return this.Equals(input as StickyNoteGetListResponse);
        }

        /// <summary>
        /// Returns true if StickyNoteGetListResponse instances are equal
        /// </summary>
        /// <param name="input">Instance of StickyNoteGetListResponse to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(StickyNoteGetListResponse input)
        {
            if (input == null)
                return false;

            return 
                (
                    this.Notes == input.Notes ||
                    this.Notes != null &&
                    input.Notes != null &&
                    this.Notes.SequenceEqual(input.Notes)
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
                if (this.Notes != null)
                    hashCode = hashCode * 59 + this.Notes.GetHashCode();
                return hashCode;
            }
        }
    }
}
