using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Sync.JALTALOR.FTMCloud.Model
{
    /// <summary>
    /// Request to update sticky notes of a document (PUT documents/{syncId}/sticky-notes/update).
    /// </summary>
    [DataContract]
    public class StickyNoteUpdatedNotesRequest : IEquatable<StickyNoteUpdatedNotesRequest>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StickyNoteUpdatedNotesRequest" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected StickyNoteUpdatedNotesRequest() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="StickyNoteUpdatedNotesRequest" /> class.
        /// </summary>
        /// <param name="syncId">syncId.</param>
        /// <param name="notes">notes.</param>
        public StickyNoteUpdatedNotesRequest(string syncId = default(string), List<StickyNoteUpdateManyItemsRequest> notes = default(List<StickyNoteUpdateManyItemsRequest>))
        {
            this.SyncId = syncId;
            this.Notes = notes;
        }
        
        /// <summary>
        /// Gets or Sets SyncId
        /// </summary>
        [DataMember(Name="syncId", EmitDefaultValue=false)]
        public string SyncId { get; set; }

        /// <summary>
        /// Gets or Sets Notes
        /// </summary>
        [DataMember(Name="notes", EmitDefaultValue=false)]
        public List<StickyNoteUpdateManyItemsRequest> Notes { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class StickyNoteUpdatedNotesRequest {\n");
            sb.Append("  SyncId: ").Append(SyncId).Append("\n");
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
            return this.Equals(input as StickyNoteUpdatedNotesRequest);
        }

        /// <summary>
        /// Returns true if StickyNoteUpdatedNotesRequest instances are equal
        /// </summary>
        /// <param name="input">Instance of StickyNoteUpdatedNotesRequest to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(StickyNoteUpdatedNotesRequest input)
        {
            if (input == null)
                return false;

            return 
                (
                    this.SyncId == input.SyncId ||
                    (this.SyncId != null &&
                    this.SyncId.Equals(input.SyncId))
                ) && 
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
                if (this.SyncId != null)
                    hashCode = hashCode * 59 + this.SyncId.GetHashCode();
                if (this.Notes != null)
                    hashCode = hashCode * 59 + this.Notes.GetHashCode();
                return hashCode;
            }
        }
    }
}
