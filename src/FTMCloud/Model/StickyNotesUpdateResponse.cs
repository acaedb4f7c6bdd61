using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Sync.JALTALOR.FTMCloud.Model
{
    /// <summary>
    /// Answer of PUT documents/{syncId}/sticky-notes/update: the notes left as they were.
    /// </summary>
    [DataContract]
    public class StickyNotesUpdateResponse : IEquatable<StickyNotesUpdateResponse>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StickyNotesUpdateResponse" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected StickyNotesUpdateResponse() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="StickyNotesUpdateResponse" /> class.
        /// </summary>
        /// <param name="notUpdatedNoteIds">notUpdatedNoteIds.</param>
        public StickyNotesUpdateResponse(List<StickyNotesUpdateResponseNotUpdatedNoteIds> notUpdatedNoteIds = default(List<StickyNotesUpdateResponseNotUpdatedNoteIds>))
        {
            this.NotUpdatedNoteIds = notUpdatedNoteIds;
        }
        
        /// <summary>
        /// Gets or Sets NotUpdatedNoteIds
        /// </summary>
        [DataMember(Name="notUpdatedNoteIds", EmitDefaultValue=false)]
        public List<StickyNotesUpdateResponseNotUpdatedNoteIds> NotUpdatedNoteIds { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class StickyNotesUpdateResponse {\n");
            sb.Append("  NotUpdatedNoteIds: ").Append(NotUpdatedNoteIds).Append("\n");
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
            return this.Equals(input as StickyNotesUpdateResponse);
        }

        /// <summary>
        /// Returns true if StickyNotesUpdateResponse instances are equal
        /// </summary>
        /// <param name="input">Instance of StickyNotesUpdateResponse to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(StickyNotesUpdateResponse input)
        {
            if (input == null)
                return false;

            return 
                (
                    this.NotUpdatedNoteIds == input.NotUpdatedNoteIds ||
                    this.NotUpdatedNoteIds != null &&
                    input.NotUpdatedNoteIds != null &&
                    this.NotUpdatedNoteIds.SequenceEqual(input.NotUpdatedNoteIds)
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
                if (this.NotUpdatedNoteIds != null)
                    hashCode = hashCode * 59 + this.NotUpdatedNoteIds.GetHashCode();
                return hashCode;
            }
        }
    }
}
