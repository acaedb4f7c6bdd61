using System;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Sync.JALTALOR.FTMCloud.Model
{
    /// <summary>
    /// A sticky note the server did not update (StickyNotesUpdateResponse.NotUpdatedNoteIds).
    /// </summary>
    [DataContract]
    public class StickyNotesUpdateResponseNotUpdatedNoteIds : IEquatable<StickyNotesUpdateResponseNotUpdatedNoteIds>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StickyNotesUpdateResponseNotUpdatedNoteIds" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected StickyNotesUpdateResponseNotUpdatedNoteIds() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="StickyNotesUpdateResponseNotUpdatedNoteIds" /> class.
        /// </summary>
        /// <param name="noteId">noteId.</param>
        public StickyNotesUpdateResponseNotUpdatedNoteIds(string noteId = default(string))
        {
            this.NoteId = noteId;
        }
        
        /// <summary>
        /// Gets or Sets NoteId
        /// </summary>
        [DataMember(Name="noteId", EmitDefaultValue=false)]
        public string NoteId { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class StickyNotesUpdateResponseNotUpdatedNoteIds {\n");
            sb.Append("  NoteId: ").Append(NoteId).Append("\n");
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
            return this.Equals(input as StickyNotesUpdateResponseNotUpdatedNoteIds);
        }

        /// <summary>
        /// Returns true if StickyNotesUpdateResponseNotUpdatedNoteIds instances are equal
        /// </summary>
        /// <param name="input">Instance of StickyNotesUpdateResponseNotUpdatedNoteIds to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(StickyNotesUpdateResponseNotUpdatedNoteIds input)
        {
            if (input == null)
                return false;

            return 
                (
                    this.NoteId == input.NoteId ||
                    (this.NoteId != null &&
                    this.NoteId.Equals(input.NoteId))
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
                if (this.NoteId != null)
                    hashCode = hashCode * 59 + this.NoteId.GetHashCode();
                return hashCode;
            }
        }
    }
}
