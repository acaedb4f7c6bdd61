using System;
using System.Linq;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;

namespace Sync.JALTALOR.FTMCloud.Model
{ 
    /// <summary>
    /// Model of an error reply from the sync service. JSON member names come from the DataMember
    /// attributes, because Newtonsoft.Json honours DataContract and DataMember when both are
    /// present.
    /// </summary>
    [DataContract]
    public class Error :  IEquatable<Error>
    {
        /// <summary>
        /// Defines Code
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum CodeEnum
        {
            
            /// <summary>
            /// Enum REQUIRED for value: REQUIRED
            /// </summary>
            [EnumMember(Value = "REQUIRED")]
            REQUIRED = 1,
            
            /// <summary>
            /// Enum WRONGEMAIL for value: WRONG_EMAIL
            /// </summary>
            [EnumMember(Value = "WRONG_EMAIL")]
            WRONGEMAIL = 2,
            
            /// <summary>
            /// Enum WRONGCHARS for value: WRONG_CHARS
            /// </summary>
            [EnumMember(Value = "WRONG_CHARS")]
            WRONGCHARS = 3,
            
            /// <summary>
            /// Enum WRONGFORMAT for value: WRONG_FORMAT
            /// </summary>
            [EnumMember(Value = "WRONG_FORMAT")]
            WRONGFORMAT = 4,
            
            /// <summary>
            /// Enum WRONGMONGOID for value: WRONG_MONGO_ID
            /// </summary>
            [EnumMember(Value = "WRONG_MONGO_ID")]
            WRONGMONGOID = 5,
            
            /// <summary>
            /// Enum WRONGENUMVALUE for value: WRONG_ENUM_VALUE
            /// </summary>
            [EnumMember(Value = "WRONG_ENUM_VALUE")]
            WRONGENUMVALUE = 6,
            
            /// <summary>
            /// Enum WRONGEMAILORPASSWORD for value: WRONG_EMAIL_OR_PASSWORD
            /// </summary>
            [EnumMember(Value = "WRONG_EMAIL_OR_PASSWORD")]
            WRONGEMAILORPASSWORD = 7,
            
            /// <summary>
            /// Enum WRONGPASSWORD for value: WRONG_PASSWORD
            /// </summary>
            [EnumMember(Value = "WRONG_PASSWORD")]
            WRONGPASSWORD = 8,
            
            /// <summary>
            /// Enum WRONGDATEFORMAT for value: WRONG_DATE_FORMAT
            /// </summary>
            [EnumMember(Value = "WRONG_DATE_FORMAT")]
            WRONGDATEFORMAT = 9,
            
            /// <summary>
            /// Enum WRONGMOBILEPHONENUMBER for value: WRONG_MOBILE_PHONE_NUMBER
            /// </summary>
            [EnumMember(Value = "WRONG_MOBILE_PHONE_NUMBER")]
            WRONGMOBILEPHONENUMBER = 10,
            
            /// <summary>
            /// Enum TOOLONG for value: TOO_LONG
            /// </summary>
            [EnumMember(Value = "TOO_LONG")]
            TOOLONG = 11,
            
            /// <summary>
            /// Enum TOOSHORT for value: TOO_SHORT
            /// </summary>
            [EnumMember(Value = "TOO_SHORT")]
            TOOSHORT = 12,
            
            /// <summary>
            /// Enum NOTANUMBER for value: NOT_A_NUMBER
            /// </summary>
            [EnumMember(Value = "NOT_A_NUMBER")]
            NOTANUMBER = 13,
            
            /// <summary>
            /// Enum NOTANUUID for value: NOT_AN_UUID
            /// </summary>
            [EnumMember(Value = "NOT_AN_UUID")]
            NOTANUUID = 14,
            
            /// <summary>
            /// Enum NOTANURL for value: NOT_AN_URL
            /// </summary>
            [EnumMember(Value = "NOT_AN_URL")]
            NOTANURL = 15,
            
            /// <summary>
            /// Enum LESSTHENEXPECTED for value: LESS_THEN_EXPECTED
            /// </summary>
            [EnumMember(Value = "LESS_THEN_EXPECTED")]
            LESSTHENEXPECTED = 16,
            
            /// <summary>
            /// Enum GREATERTHENEXPECTED for value: GREATER_THEN_EXPECTED
            /// </summary>
            [EnumMember(Value = "GREATER_THEN_EXPECTED")]
            GREATERTHENEXPECTED = 17,
            
            /// <summary>
            /// Enum WRONGVALIDATION for value: WRONG_VALIDATION
            /// </summary>
            [EnumMember(Value = "WRONG_VALIDATION")]
            WRONGVALIDATION = 18,
            
            /// <summary>
            /// Enum ALREADYEXISTS for value: ALREADY_EXISTS
            /// </summary>
            [EnumMember(Value = "ALREADY_EXISTS")]
            ALREADYEXISTS = 19,
            
            /// <summary>
            /// Enum JOBINPROGRESSALREADYEXISTS for value: JOB_IN_PROGRESS_ALREADY_EXISTS
            /// </summary>
            [EnumMember(Value = "JOB_IN_PROGRESS_ALREADY_EXISTS")]
            JOBINPROGRESSALREADYEXISTS = 20,
            
            /// <summary>
            /// Enum TIMEOUTCANCELED for value: TIMEOUT_CANCELED
            /// </summary>
            [EnumMember(Value = "TIMEOUT_CANCELED")]
            TIMEOUTCANCELED = 21,
            
            /// <summary>
            /// Enum USERNOTFOUND for value: USER_NOT_FOUND
            /// </summary>
            [EnumMember(Value = "USER_NOT_FOUND")]
            USERNOTFOUND = 22,
            
            /// <summary>
            /// Enum JOURNALNOTFOUND for value: JOURNAL_NOT_FOUND
            /// </summary>
            [EnumMember(Value = "JOURNAL_NOT_FOUND")]
            JOURNALNOTFOUND = 23,
            
            /// <summary>
            /// Enum VERSIONNOTFOUND for value: VERSION_NOT_FOUND
            /// </summary>
            [EnumMember(Value = "VERSION_NOT_FOUND")]
            VERSIONNOTFOUND = 24,
            
            /// <summary>
            /// Enum VERSIONALREADYEXIST for value: VERSION_ALREADY_EXIST
            /// </summary>
            [EnumMember(Value = "VERSION_ALREADY_EXIST")]
            VERSIONALREADYEXIST = 25,
            
            /// <summary>
            /// Enum MAXIDSNOTFOUND for value: MAX_IDS_NOT_FOUND
            /// </summary>
            [EnumMember(Value = "MAX_IDS_NOT_FOUND")]
            MAXIDSNOTFOUND = 26,
            
            /// <summary>
            /// Enum TOOMANYDEVICES for value: TOO_MANY_DEVICES
            /// </summary>
            [EnumMember(Value = "TOO_MANY_DEVICES")]
            TOOMANYDEVICES = 27,
            
            /// <summary>
            /// Enum UNPROCESSABLEENTITYERROR for value: UNPROCESSABLE_ENTITY_ERROR
            /// </summary>
            [EnumMember(Value = "UNPROCESSABLE_ENTITY_ERROR")]
            UNPROCESSABLEENTITYERROR = 28,
            
            /// <summary>
            /// Enum FORBIDDEN for value: FORBIDDEN
            /// </summary>
            [EnumMember(Value = "FORBIDDEN")]
            FORBIDDEN = 29,
            
            /// <summary>
            /// Enum NOTFOUND for value: NOT_FOUND
            /// </summary>
            [EnumMember(Value = "NOT_FOUND")]
            NOTFOUND = 30,
            
            /// <summary>
            /// Enum NOAUTHORIZATION for value: NO_AUTHORIZATION
            /// </summary>
            [EnumMember(Value = "NO_AUTHORIZATION")]
            NOAUTHORIZATION = 31,
            
            /// <summary>
            /// Enum CONFLICT for value: CONFLICT
            /// </summary>
            [EnumMember(Value = "CONFLICT")]
            CONFLICT = 32,
            
            /// <summary>
            /// Enum BADREQUEST for value: BAD_REQUEST
            /// </summary>
            [EnumMember(Value = "BAD_REQUEST")]
            BADREQUEST = 33,
            
            /// <summary>
            /// Enum SEQUELIZEDBERROR for value: SEQUELIZE_DB_ERROR
            /// </summary>
            [EnumMember(Value = "SEQUELIZE_DB_ERROR")]
            SEQUELIZEDBERROR = 34,
            
            /// <summary>
            /// Enum SEQUELIZEVALIDATIONERROR for value: SEQUELIZE_VALIDATION_ERROR
            /// </summary>
            [EnumMember(Value = "SEQUELIZE_VALIDATION_ERROR")]
            SEQUELIZEVALIDATIONERROR = 35,
            
            /// <summary>
            /// Enum SEQUELIZEUNIQUECONSTRAINTERROR for value: SEQUELIZE_UNIQUE_CONSTRAINT_ERROR
            /// </summary>
            [EnumMember(Value = "SEQUELIZE_UNIQUE_CONSTRAINT_ERROR")]
            SEQUELIZEUNIQUECONSTRAINTERROR = 36,
            
            /// <summary>
            /// Enum SEQUELIZEFOREIGNKEYERROR for value: SEQUELIZE_FOREIGN_KEY_ERROR
            /// </summary>
            [EnumMember(Value = "SEQUELIZE_FOREIGN_KEY_ERROR")]
            SEQUELIZEFOREIGNKEYERROR = 37,
            
            /// <summary>
            /// Enum MONGOOSEVALIDATIONERROR for value: MONGOOSE_VALIDATION_ERROR
            /// </summary>
            [EnumMember(Value = "MONGOOSE_VALIDATION_ERROR")]
            MONGOOSEVALIDATIONERROR = 38,
            
            /// <summary>
            /// Enum MONGOOSECASTERROR for value: MONGOOSE_CAST_ERROR
            /// </summary>
            [EnumMember(Value = "MONGOOSE_CAST_ERROR")]
            MONGOOSECASTERROR = 39,
            
            /// <summary>
            /// Enum MONGOUNIQUEINDEXDUPLICATE for value: MONGO_UNIQUE_INDEX_DUPLICATE
            /// </summary>
            [EnumMember(Value = "MONGO_UNIQUE_INDEX_DUPLICATE")]
            MONGOUNIQUEINDEXDUPLICATE = 40,
            
            /// <summary>
            /// Enum AWSDYNAMODBUPLOADERROR for value: AWS_DYNAMODB_UPLOAD_ERROR
            /// </summary>
            [EnumMember(Value = "AWS_DYNAMODB_UPLOAD_ERROR")]
            AWSDYNAMODBUPLOADERROR = 41,
            
            /// <summary>
            /// Enum AWSDYNAMODBGETERROR for value: AWS_DYNAMODB_GET_ERROR
            /// </summary>
            [EnumMember(Value = "AWS_DYNAMODB_GET_ERROR")]
            AWSDYNAMODBGETERROR = 42,
            
            /// <summary>
            /// Enum DYNAMOOSEBASEERROR for value: DYNAMOOSE_BASE_ERROR
            /// </summary>
            [EnumMember(Value = "DYNAMOOSE_BASE_ERROR")]
            DYNAMOOSEBASEERROR = 43,
            
            /// <summary>
            /// Enum DYNAMOOSEVALIDATIONERROR for value: DYNAMOOSE_VALIDATION_ERROR
            /// </summary>
            [EnumMember(Value = "DYNAMOOSE_VALIDATION_ERROR")]
            DYNAMOOSEVALIDATIONERROR = 44,
            
            /// <summary>
            /// Enum DYNAMOOSECONDITIONALREQUESTFAILEDERROR for value: DYNAMOOSE_CONDITIONAL_REQUEST_FAILED_ERROR
            /// </summary>
            [EnumMember(Value = "DYNAMOOSE_CONDITIONAL_REQUEST_FAILED_ERROR")]
            DYNAMOOSECONDITIONALREQUESTFAILEDERROR = 45,
            
            /// <summary>
            /// Enum DYNAMOOSEUPDATEERROR for value: DYNAMOOSE_UPDATE_ERROR
            /// </summary>
            [EnumMember(Value = "DYNAMOOSE_UPDATE_ERROR")]
            DYNAMOOSEUPDATEERROR = 46,
            
            /// <summary>
            /// Enum AWSS3UPLOADERROR for value: AWS_S3_UPLOAD_ERROR
            /// </summary>
            [EnumMember(Value = "AWS_S3_UPLOAD_ERROR")]
            AWSS3UPLOADERROR = 47,
            
            /// <summary>
            /// Enum AWSS3LISTOBJECTSERROR for value: AWS_S3_LIST_OBJECTS_ERROR
            /// </summary>
            [EnumMember(Value = "AWS_S3_LIST_OBJECTS_ERROR")]
            AWSS3LISTOBJECTSERROR = 48,
            
            /// <summary>
            /// Enum AWSS3DELETEOBJECTERROR for value: AWS_S3_DELETE_OBJECT_ERROR
            /// </summary>
            [EnumMember(Value = "AWS_S3_DELETE_OBJECT_ERROR")]
            AWSS3DELETEOBJECTERROR = 49,
            
            /// <summary>
            /// Enum AWSS3COPYOBJECTERROR for value: AWS_S3_COPY_OBJECT_ERROR
            /// </summary>
            [EnumMember(Value = "AWS_S3_COPY_OBJECT_ERROR")]
            AWSS3COPYOBJECTERROR = 50,
            
            /// <summary>
            /// Enum AWSSESSENDEMAILERROR for value: AWS_SES_SEND_EMAIL_ERROR
            /// </summary>
            [EnumMember(Value = "AWS_SES_SEND_EMAIL_ERROR")]
            AWSSESSENDEMAILERROR = 51,
            
            /// <summary>
            /// Enum AWSSQSLISTQUEUESERROR for value: AWS_SQS_LIST_QUEUES_ERROR
            /// </summary>
            [EnumMember(Value = "AWS_SQS_LIST_QUEUES_ERROR")]
            AWSSQSLISTQUEUESERROR = 52,
            
            /// <summary>
            /// Enum OAUTH2SERVERERROR for value: OAUTH2_SERVER_ERROR
            /// </summary>
            [EnumMember(Value = "OAUTH2_SERVER_ERROR")]
            OAUTH2SERVERERROR = 53,
            
            /// <summary>
            /// Enum PASSPORTCLIENTERROR for value: PASSPORT_CLIENT_ERROR
            /// </summary>
            [EnumMember(Value = "PASSPORT_CLIENT_ERROR")]
            PASSPORTCLIENTERROR = 54,
            
            /// <summary>
            /// Enum JWTTOKENERROR for value: JWT_TOKEN_ERROR
            /// </summary>
            [EnumMember(Value = "JWT_TOKEN_ERROR")]
            JWTTOKENERROR = 55,
            
            /// <summary>
            /// Enum SERVICEUNAVAILABLEERROR for value: SERVICE_UNAVAILABLE_ERROR
            /// </summary>
            [EnumMember(Value = "SERVICE_UNAVAILABLE_ERROR")]
            SERVICEUNAVAILABLEERROR = 56,
            
            /// <summary>
            /// Enum UNDEFINEDERROR for value: UNDEFINED_ERROR
            /// </summary>
            [EnumMember(Value = "UNDEFINED_ERROR")]
            UNDEFINEDERROR = 57,
            
            /// <summary>
            /// Enum SYNCIDTODOCIDMISMATCH for value: SYNCID_TO_DOCID_MISMATCH
            /// </summary>
            [EnumMember(Value = "SYNCID_TO_DOCID_MISMATCH")]
            SYNCIDTODOCIDMISMATCH = 58,
            
            /// <summary>
            /// Enum RESTORETOKENNOTFOUND for value: RESTORE_TOKEN_NOT_FOUND
            /// </summary>
            [EnumMember(Value = "RESTORE_TOKEN_NOT_FOUND")]
            RESTORETOKENNOTFOUND = 59,
            
            /// <summary>
            /// Enum RESTORETOKENEXPIRED for value: RESTORE_TOKEN_EXPIRED
            /// </summary>
            [EnumMember(Value = "RESTORE_TOKEN_EXPIRED")]
            RESTORETOKENEXPIRED = 60,
            
            /// <summary>
            /// Enum SIZELIMITEXCEEDED for value: SIZE_LIMIT_EXCEEDED
            /// </summary>
            [EnumMember(Value = "SIZE_LIMIT_EXCEEDED")]
            SIZELIMITEXCEEDED = 61,
            
            /// <summary>
            /// Enum BETADOCUMENTSAMOUNTEXCEEDED for value: BETA_DOCUMENTS_AMOUNT_EXCEEDED
            /// </summary>
            [EnumMember(Value = "BETA_DOCUMENTS_AMOUNT_EXCEEDED")]
            BETADOCUMENTSAMOUNTEXCEEDED = 62,
            
            /// <summary>
            /// Enum SUBSCRIPTIONEXPIRED for value: SUBSCRIPTION_EXPIRED
            /// </summary>
            [EnumMember(Value = "SUBSCRIPTION_EXPIRED")]
            SUBSCRIPTIONEXPIRED = 63,
            
            /// <summary>
            /// Enum REQUESTTIMEOUT for value: REQUEST_TIMEOUT
            /// </summary>
            [EnumMember(Value = "REQUEST_TIMEOUT")]
            REQUESTTIMEOUT = 64,
            
            /// <summary>
            /// Enum ATTEMTPTOWRITEINREADONLYJOB for value: ATTEMTP_TO_WRITE_IN_READ_ONLY_JOB
            /// </summary>
            [EnumMember(Value = "ATTEMTP_TO_WRITE_IN_READ_ONLY_JOB")]
            ATTEMTPTOWRITEINREADONLYJOB = 65,
            
            /// <summary>
            /// Enum MEDIAUPLOADDISABLED for value: MEDIA_UPLOAD_DISABLED
            /// </summary>
            [EnumMember(Value = "MEDIA_UPLOAD_DISABLED")]
            MEDIAUPLOADDISABLED = 66,
            
            /// <summary>
            /// Enum NOSUCHPERSON for value: NO_SUCH_PERSON
            /// </summary>
            [EnumMember(Value = "NO_SUCH_PERSON")]
            NOSUCHPERSON = 67,
            
            /// <summary>
            /// Enum STICKYNOTENOTFOUND for value: STICKY_NOTE_NOT_FOUND
            /// </summary>
            [EnumMember(Value = "STICKY_NOTE_NOT_FOUND")]
            STICKYNOTENOTFOUND = 68,
            
            /// <summary>
            /// Enum STICKYNOTELIMITNOTESFORPERSON for value: STICKY_NOTE_LIMIT_NOTES_FOR_PERSON
            /// </summary>
            [EnumMember(Value = "STICKY_NOTE_LIMIT_NOTES_FOR_PERSON")]
            STICKYNOTELIMITNOTESFORPERSON = 69,
            
            /// <summary>
            /// Enum DOCUMENTHASJOBINPROGRESS for value: DOCUMENT_HAS_JOB_IN_PROGRESS
            /// </summary>
            [EnumMember(Value = "DOCUMENT_HAS_JOB_IN_PROGRESS")]
            DOCUMENTHASJOBINPROGRESS = 70,
            
            /// <summary>
            /// Enum USERISNOTAPPROVED for value: USER_IS_NOT_APPROVED
            /// </summary>
            [EnumMember(Value = "USER_IS_NOT_APPROVED")]
            USERISNOTAPPROVED = 71,
            
            /// <summary>
            /// Enum WRONGREGION for value: WRONG_REGION
            /// </summary>
            [EnumMember(Value = "WRONG_REGION")]
            WRONGREGION = 72,
            
            /// <summary>
            /// Enum USERHASBEENLOCKEDBYNOK for value: USER_HAS_BEEN_LOCKED_BY_NOK
            /// </summary>
            [EnumMember(Value = "USER_HAS_BEEN_LOCKED_BY_NOK")]
            USERHASBEENLOCKEDBYNOK = 73,
            
            /// <summary>
            /// Enum SERVERMAINTENANCE for value: SERVER_MAINTENANCE
            /// </summary>
            [EnumMember(Value = "SERVER_MAINTENANCE")]
            SERVERMAINTENANCE = 74,
            
            /// <summary>
            /// Enum SERVERBUSY for value: SERVER_BUSY
            /// </summary>
            [EnumMember(Value = "SERVER_BUSY")]
            SERVERBUSY = 75,
            
            /// <summary>
            /// Enum EMPTYNOTESLIST for value: EMPTY_NOTES_LIST
            /// </summary>
            [EnumMember(Value = "EMPTY_NOTES_LIST")]
            EMPTYNOTESLIST = 76,
            
            /// <summary>
            /// Enum MAXCOUNTLIMITOFNOTES for value: MAX_COUNT_LIMIT_OF_NOTES
            /// </summary>
            [EnumMember(Value = "MAX_COUNT_LIMIT_OF_NOTES")]
            MAXCOUNTLIMITOFNOTES = 77,
            
            /// <summary>
            /// Enum WRONGTOKEN for value: WRONG_TOKEN
            /// </summary>
            [EnumMember(Value = "WRONG_TOKEN")]
            WRONGTOKEN = 78,
            
            /// <summary>
            /// Enum REQUESTPERMISSIONALREADYEXIST for value: REQUEST_PERMISSION_ALREADY_EXIST
            /// </summary>
            [EnumMember(Value = "REQUEST_PERMISSION_ALREADY_EXIST")]
            REQUESTPERMISSIONALREADYEXIST = 79,
            
            /// <summary>
            /// Enum REQUESTPERMISSIONREJECTED for value: REQUEST_PERMISSION_REJECTED
            /// </summary>
            [EnumMember(Value = "REQUEST_PERMISSION_REJECTED")]
            REQUESTPERMISSIONREJECTED = 80,
            
            /// <summary>
            /// Enum MAXCOUNTLIMITOFSHARINGDOCUMENTS for value: MAX_COUNT_LIMIT_OF_SHARING_DOCUMENTS
            /// </summary>
            [EnumMember(Value = "MAX_COUNT_LIMIT_OF_SHARING_DOCUMENTS")]
            MAXCOUNTLIMITOFSHARINGDOCUMENTS = 81,
            
            /// <summary>
            /// Enum SHARINGLISTEMPTY for value: SHARING_LIST_EMPTY
            /// </summary>
            [EnumMember(Value = "SHARING_LIST_EMPTY")]
            SHARINGLISTEMPTY = 82,
            
            /// <summary>
            /// Enum APPSTORERECEIPTDOESNOTBELONGTOUSER for value: APPSTORE_RECEIPT_DOES_NOT_BELONG_TO_USER
            /// </summary>
            [EnumMember(Value = "APPSTORE_RECEIPT_DOES_NOT_BELONG_TO_USER")]
            APPSTORERECEIPTDOESNOTBELONGTOUSER = 83,
            
            /// <summary>
            /// Enum APPSTOREINVALIDPURCHASEDATA for value: APPSTORE_INVALID_PURCHASE_DATA
            /// </summary>
            [EnumMember(Value = "APPSTORE_INVALID_PURCHASE_DATA")]
            APPSTOREINVALIDPURCHASEDATA = 84,
            
            /// <summary>
            /// Enum APPSTOREERRORSAVEUSERPURCHASE for value: APPSTORE_ERROR_SAVE_USER_PURCHASE
            /// </summary>
            [EnumMember(Value = "APPSTORE_ERROR_SAVE_USER_PURCHASE")]
            APPSTOREERRORSAVEUSERPURCHASE = 85,
            
            /// <summary>
            /// Enum APPSTOREPRODUCTSNOTFOUND for value: APPSTORE_PRODUCTS_NOT_FOUND
            /// </summary>
            [EnumMember(Value = "APPSTORE_PRODUCTS_NOT_FOUND")]
            APPSTOREPRODUCTSNOTFOUND = 86,
            
            /// <summary>
            /// Enum MONGODBERROR for value: MONGO_DB_ERROR
            /// </summary>
            [EnumMember(Value = "MONGO_DB_ERROR")]
            MONGODBERROR = 87,
            
            /// <summary>
            /// Enum DBERROR for value: DB_ERROR
            /// </summary>
            [EnumMember(Value = "DB_ERROR")]
            DBERROR = 88,
            
            /// <summary>
            /// Enum CLIENTOUTOFDATE for value: CLIENT_OUT_OF_DATE
            /// </summary>
            [EnumMember(Value = "CLIENT_OUT_OF_DATE")]
            CLIENTOUTOFDATE = 89,
            
            /// <summary>
            /// Enum FASTSPRINGPRODUCTSNOTFOUND for value: FASTSPRING_PRODUCTS_NOT_FOUND
            /// </summary>
            [EnumMember(Value = "FASTSPRING_PRODUCTS_NOT_FOUND")]
            FASTSPRINGPRODUCTSNOTFOUND = 90,
            
            /// <summary>
            /// Enum FASTSPRINGAPIERROR for value: FASTSPRING_API_ERROR
            /// </summary>
            [EnumMember(Value = "FASTSPRING_API_ERROR")]
            FASTSPRINGAPIERROR = 91,
            
            /// <summary>
            /// Enum FASTSPRINGAPIINVALIDSUBSCRIPTIONID for value: FASTSPRING_API_INVALID_SUBSCRIPTION_ID
            /// </summary>
            [EnumMember(Value = "FASTSPRING_API_INVALID_SUBSCRIPTION_ID")]
            FASTSPRINGAPIINVALIDSUBSCRIPTIONID = 92,
            
            /// <summary>
            /// Enum FASTSPRINGUSERSUBSCRIPTIONNOTFOUND for value: FASTSPRING_USER_SUBSCRIPTION_NOT_FOUND
            /// </summary>
            [EnumMember(Value = "FASTSPRING_USER_SUBSCRIPTION_NOT_FOUND")]
            FASTSPRINGUSERSUBSCRIPTIONNOTFOUND = 93,
            
            /// <summary>
            /// Enum FASTSPRINGSUBSCRIPTIONCANCELERROR for value: FASTSPRING_SUBSCRIPTION_CANCEL_ERROR
            /// </summary>
            [EnumMember(Value = "FASTSPRING_SUBSCRIPTION_CANCEL_ERROR")]
            FASTSPRINGSUBSCRIPTIONCANCELERROR = 94,
            
            /// <summary>
            /// Enum FASTSPRINGSUBSCRIPTIONUPDATEAPIERROR for value: FASTSPRING_SUBSCRIPTION_UPDATE_API_ERROR
            /// </summary>
            [EnumMember(Value = "FASTSPRING_SUBSCRIPTION_UPDATE_API_ERROR")]
            FASTSPRINGSUBSCRIPTIONUPDATEAPIERROR = 95,
            
            /// <summary>
            /// Enum FASTSPRINGSUBSCRIPTIONUPDATEERROR for value: FASTSPRING_SUBSCRIPTION_UPDATE_ERROR
            /// </summary>
            [EnumMember(Value = "FASTSPRING_SUBSCRIPTION_UPDATE_ERROR")]
            FASTSPRINGSUBSCRIPTIONUPDATEERROR = 96,
            
            /// <summary>
            /// Enum FASTSPRINGORDERSUBSCRIPTIONNOTFOUND for value: FASTSPRING_ORDER_SUBSCRIPTION_NOT_FOUND
            /// </summary>
            [EnumMember(Value = "FASTSPRING_ORDER_SUBSCRIPTION_NOT_FOUND")]
            FASTSPRINGORDERSUBSCRIPTIONNOTFOUND = 97,
            
            /// <summary>
            /// Enum FASTSPRINGORDERSUBSCRIPTIONERROR for value: FASTSPRING_ORDER_SUBSCRIPTION_ERROR
            /// </summary>
            [EnumMember(Value = "FASTSPRING_ORDER_SUBSCRIPTION_ERROR")]
            FASTSPRINGORDERSUBSCRIPTIONERROR = 98,
            
            /// <summary>
            /// Enum FASTSPRINGSUBSCRIPTIONUPDATEERROREXCEEDEDMEDIASIZE for value: FASTSPRING_SUBSCRIPTION_UPDATE_ERROR_EXCEEDED_MEDIA_SIZE
            /// </summary>
            [EnumMember(Value = "FASTSPRING_SUBSCRIPTION_UPDATE_ERROR_EXCEEDED_MEDIA_SIZE")]
            FASTSPRINGSUBSCRIPTIONUPDATEERROREXCEEDEDMEDIASIZE = 99,
            
            /// <summary>
            /// Enum FASTSPRINGAPIINVALIDORDERID for value: FASTSPRING_API_INVALID_ORDER_ID
            /// </summary>
            [EnumMember(Value = "FASTSPRING_API_INVALID_ORDER_ID")]
            FASTSPRINGAPIINVALIDORDERID = 100,
            
            /// <summary>
            /// Enum FASTSPRINGORDERNOTFOUND for value: FASTSPRING_ORDER_NOT_FOUND
            /// </summary>
            [EnumMember(Value = "FASTSPRING_ORDER_NOT_FOUND")]
            FASTSPRINGORDERNOTFOUND = 101,
            
            /// <summary>
            /// Enum SUBSCRIPTIONMEDIANOTSUPPORTED for value: SUBSCRIPTION_MEDIA_NOT_SUPPORTED
            /// </summary>
            [EnumMember(Value = "SUBSCRIPTION_MEDIA_NOT_SUPPORTED")]
            SUBSCRIPTIONMEDIANOTSUPPORTED = 102,
            
            /// <summary>
            /// Enum MAXCOUNTLIMITOFUSERINVITATIONPERDAY for value: MAX_COUNT_LIMIT_OF_USER_INVITATION_PER_DAY
            /// </summary>
            [EnumMember(Value = "MAX_COUNT_LIMIT_OF_USER_INVITATION_PER_DAY")]
            MAXCOUNTLIMITOFUSERINVITATIONPERDAY = 103
        }

        /// <summary>
        /// Gets or Sets Code
        /// </summary>
        [DataMember(Name="code", EmitDefaultValue=true)]
        public CodeEnum Code { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="Error" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected Error() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="Error" /> class.
        /// </summary>
        /// <param name="code">code.</param>
        /// <param name="error">error (required).</param>
        /// <param name="deadLimit">deadLimit.</param>
        /// <param name="explanationURL">explanationURL.</param>
        /// <param name="details">details (required).</param>
        public Error(CodeEnum code = default(CodeEnum), string error = default(string), bool? deadLimit = default(bool?), string explanationURL = default(string), List<string> details = default(List<string>))
        {
            // CodeEnum members start at 1, so the parameter default (CodeEnum)0 matches no named
            // member. StringEnumConverter writes such a value as the plain number 0 rather than as
            // one of the EnumMember strings.
            this.Code = code;
            // to ensure "error" is required (not null)
            if (error == null)
            {
                // This check runs only for callers of this constructor. JSON deserialization goes
                // through the protected parameterless constructor marked JsonConstructor, so a
                // reply without "error" still yields an instance whose _Error is null.
                throw new InvalidDataException("error is a required property for Error and cannot be null");
            }
            else
            {
                // The property carries a leading underscore because a member cannot share the name
                // of its enclosing class. The wire name stays "error" through the DataMember
                // attribute.
                this._Error = error;
            }
            // to ensure "details" is required (not null)
            if (details == null)
            {
                // An empty list passes this check; only null is rejected. As with "error",
                // deserialized instances skip this check, so Details can be null after reading a
                // reply.
                throw new InvalidDataException("details is a required property for Error and cannot be null");
            }
            else
            {
                // The caller's list is stored as the same reference, not a copy. Later changes
                // made through either reference are seen by both.
                this.Details = details;
            }
            // DeadLimit and ExplanationURL use EmitDefaultValue=false, so when they are null they
            // are left out of the JSON entirely. Code, error and details are always written, even
            // when empty or null.
            this.DeadLimit = deadLimit;
            this.ExplanationURL = explanationURL;
        }
        
        /// <summary>
        /// Gets or Sets _Error
        /// </summary>
        [DataMember(Name="error", EmitDefaultValue=true)]
        public string _Error { get; set; }

        /// <summary>
        /// Gets or Sets DeadLimit
        /// </summary>
        [DataMember(Name="deadLimit", EmitDefaultValue=false)]
        public bool? DeadLimit { get; set; }

        /// <summary>
        /// Gets or Sets ExplanationURL
        /// </summary>
        [DataMember(Name="explanationURL", EmitDefaultValue=false)]
        public string ExplanationURL { get; set; }

        /// <summary>
        /// Gets or Sets Details
        /// </summary>
        [DataMember(Name="details", EmitDefaultValue=true)]
        public List<string> Details { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // This is a readable dump meant for logging and is not parsed anywhere. Each field
            // goes on its own line, indented by two spaces.
            StringBuilder sb = new StringBuilder();
            sb.Append("class Error {\n");
            sb.Append("  Code: ").Append(Code).Append("\n");
            sb.Append("  _Error: ").Append(_Error).Append("\n");
            // A null DeadLimit or ExplanationURL appends nothing, which leaves an empty value
            // after the label.
            sb.Append("  DeadLimit: ").Append(DeadLimit).Append("\n");
            sb.Append("  ExplanationURL: ").Append(ExplanationURL).Append("\n");
            // StringBuilder.Append(object) calls List.ToString, which prints the list's type name,
            // not its items.
            sb.Append("  Details: ").Append(Details).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Output is indented JSON that uses the DataMember names, for example "code":
            // "WRONG_EMAIL" for CodeEnum.WRONGEMAIL. The enum names come from the
            // StringEnumConverter on CodeEnum.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            // A null input, or an object of another type, becomes null through "as" and then
            // compares unequal.
            return this.Equals(input as Error);
        }

        /// <summary>
        /// Returns true if Error instances are equal
        /// </summary>
        /// <param name="input">Instance of Error to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(Error input)
        {
            // An instance never equals null.
            if (input == null)
                return false;

            // All fields must match. The "==" arm makes two nulls equal. Strings compare by
            // ordinal value and are case-sensitive. Details counts as equal when both lists are
            // the same reference, or when both are non-null with the same items in the same order,
            // so [a,b] differs from [b,a].
            return 
                (
                    this.Code == input.Code ||
                    (this.Code != null &&
                    this.Code.Equals(input.Code))
                ) && 
                (
                    this._Error == input._Error ||
                    (this._Error != null &&
                    this._Error.Equals(input._Error))
                ) && 
                (
                    this.DeadLimit == input.DeadLimit ||
                    (this.DeadLimit != null &&
                    this.DeadLimit.Equals(input.DeadLimit))
                ) && 
                (
                    this.ExplanationURL == input.ExplanationURL ||
                    (this.ExplanationURL != null &&
                    this.ExplanationURL.Equals(input.ExplanationURL))
                ) && 
                (
                    this.Details == input.Details ||
                    this.Details != null &&
                    input.Details != null &&
                    this.Details.SequenceEqual(input.Details)
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Each step multiplies by 59 and adds the field's hash. In the unchecked block,
            // overflow wraps around instead of throwing.
            unchecked // Overflow is fine, just wrap
            {
                // The seed is 41. Code is always mixed in, even when it is 0. For example, with
                // Code = WRONGEMAIL (2) and every other field null, the result is 41*59 + 2 =
                // 2421. The hash of an int-based enum is its numeric value.
                int hashCode = 41;
                // Suitable nullity checks etc, of course :)
                    hashCode = hashCode * 59 + this.Code.GetHashCode();
                // Null fields are skipped rather than hashed, so a null field contributes nothing
                // to the result.
                if (this._Error != null)
                    hashCode = hashCode * 59 + this._Error.GetHashCode();
                if (this.DeadLimit != null)
                    hashCode = hashCode * 59 + this.DeadLimit.GetHashCode();
                if (this.ExplanationURL != null)
                    hashCode = hashCode * 59 + this.ExplanationURL.GetHashCode();
                // Details is hashed through List.GetHashCode, which is the reference hash and is
                // not computed from the list's items.
                if (this.Details != null)
                    hashCode = hashCode * 59 + this.Details.GetHashCode();
                return hashCode;
            }
        }

    }

}
