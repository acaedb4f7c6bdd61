using System;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Sync.JALTALOR.FTMCloud.Model
{
    /// <summary>
    /// Changes of one sticky note in an update request; a null member is left unchanged.
    /// </summary>
    [DataContract]
    public class StickyNoteUpdateManyItemsRequest : IEquatable<StickyNoteUpdateManyItemsRequest>
    {
        /// <summary>
        /// Defines Status
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum StatusEnum
        {
            /// <summary>
            /// Enum Notinformed for value: notinformed
            /// </summary>
            [EnumMember(Value = "notinformed")]
            Notinformed = 1,
            
            /// <summary>
            /// Enum Informed for value: informed
            /// </summary>
            [EnumMember(Value = "informed")]
            Informed = 2,
            
            /// <summary>
            /// Enum Read for value: read
            /// </summary>
            [EnumMember(Value = "read")]
            Read = 3
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StickyNoteUpdateManyItemsRequest" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected StickyNoteUpdateManyItemsRequest() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="StickyNoteUpdateManyItemsRequest" /> class.
        /// </summary>
        /// <param name="noteId">noteId.</param>
        /// <param name="note">note.</param>
        /// <param name="personName">personName.</param>
        /// <param name="status">status.</param>
        /// <param name="liked">liked.</param>
        /// <param name="isDeleted">isDeleted.</param>
        /// <param name="isDeletedByAuthor">isDeletedByAuthor.</param>
        public StickyNoteUpdateManyItemsRequest(string noteId = default(string), string note = default(string), string personName = default(string), StatusEnum? status = default(StatusEnum?), bool? liked = default(bool?), bool? isDeleted = default(bool?), bool? isDeletedByAuthor = default(bool?))
        {
            this.NoteId = noteId;
            this.Note = note;
            this.PersonName = personName;
            this.Status = status;
            this.Liked = liked;
            this.IsDeleted = isDeleted;
            this.IsDeletedByAuthor = isDeletedByAuthor;
        }
        
        /// <summary>
        /// Gets or Sets NoteId
        /// </summary>
        [DataMember(Name="noteId", EmitDefaultValue=false)]
        public string NoteId { get; set; }

        /// <summary>
        /// Gets or Sets Note
        /// </summary>
        [DataMember(Name="note", EmitDefaultValue=false)]
        public string Note { get; set; }

        /// <summary>
        /// Gets or Sets PersonName
        /// </summary>
        [DataMember(Name="personName", EmitDefaultValue=false)]
        public string PersonName { get; set; }

        /// <summary>
        /// Gets or Sets Status
        /// </summary>
        [DataMember(Name="status", EmitDefaultValue=false)]
        public StatusEnum? Status { get; set; }

        /// <summary>
        /// Gets or Sets Liked
        /// </summary>
        [DataMember(Name="liked", EmitDefaultValue=false)]
        public bool? Liked { get; set; }

        /// <summary>
        /// Gets or Sets IsDeleted
        /// </summary>
        [DataMember(Name="isDeleted", EmitDefaultValue=false)]
        public bool? IsDeleted { get; set; }

        /// <summary>
        /// Gets or Sets IsDeletedByAuthor
        /// </summary>
        [DataMember(Name="isDeletedByAuthor", EmitDefaultValue=false)]
        public bool? IsDeletedByAuthor { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class StickyNoteUpdateManyItemsRequest {\n");
            sb.Append("  NoteId: ").Append(NoteId).Append("\n");
            sb.Append("  Note: ").Append(Note).Append("\n");
            sb.Append("  PersonName: ").Append(PersonName).Append("\n");
            sb.Append("  Status: ").Append(Status).Append("\n");
            sb.Append("  Liked: ").Append(Liked).Append("\n");
            sb.Append("  IsDeleted: ").Append(IsDeleted).Append("\n");
            sb.Append("  IsDeletedByAuthor: ").Append(IsDeletedByAuthor).Append("\n");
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
            return this.Equals(input as StickyNoteUpdateManyItemsRequest);
        }

        /// <summary>
        /// Returns true if StickyNoteUpdateManyItemsRequest instances are equal
        /// </summary>
        /// <param name="input">Instance of StickyNoteUpdateManyItemsRequest to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(StickyNoteUpdateManyItemsRequest input)
        {
            if (input == null)
                return false;

            return 
                (
                    this.NoteId == input.NoteId ||
                    (this.NoteId != null &&
                    this.NoteId.Equals(input.NoteId))
                ) && 
                (
                    this.Note == input.Note ||
                    (this.Note != null &&
                    this.Note.Equals(input.Note))
                ) && 
                (
                    this.PersonName == input.PersonName ||
                    (this.PersonName != null &&
                    this.PersonName.Equals(input.PersonName))
                ) && 
                (
                    this.Status == input.Status ||
                    (this.Status != null &&
                    this.Status.Equals(input.Status))
                ) && 
                (
                    this.Liked == input.Liked ||
                    (this.Liked != null &&
                    this.Liked.Equals(input.Liked))
                ) && 
                (
                    this.IsDeleted == input.IsDeleted ||
                    (this.IsDeleted != null &&
                    this.IsDeleted.Equals(input.IsDeleted))
                ) && 
                (
                    this.IsDeletedByAuthor == input.IsDeletedByAuthor ||
                    (this.IsDeletedByAuthor != null &&
                    this.IsDeletedByAuthor.Equals(input.IsDeletedByAuthor))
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
                if (this.Note != null)
                    hashCode = hashCode * 59 + this.Note.GetHashCode();
                if (this.PersonName != null)
                    hashCode = hashCode * 59 + this.PersonName.GetHashCode();
                if (this.Status != null)
                    hashCode = hashCode * 59 + this.Status.GetHashCode();
                if (this.Liked != null)
                    hashCode = hashCode * 59 + this.Liked.GetHashCode();
                if (this.IsDeleted != null)
                    hashCode = hashCode * 59 + this.IsDeleted.GetHashCode();
                if (this.IsDeletedByAuthor != null)
                    hashCode = hashCode * 59 + this.IsDeletedByAuthor.GetHashCode();
                return hashCode;
            }
        }
    }
}
