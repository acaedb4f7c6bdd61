/*
 * Converts a local sticky note processing status to the status enum of the cloud bulk update
 * request, with a nullable overload that keeps null as null.
 */
using Sync.JALTALOR.FTMCloud.Model;

namespace Sync.JALTALOR.Services
{
    public static class ProcessingStatusExtension
    {
        public static StickyNoteUpdateManyItemsRequest.StatusEnum ToStickyNoteUpdateManyItemsRequestStatusEnum(this FTM.Data.DB.ProcessingStatus status)
        {
            switch (status)
            {
                case FTM.Data.DB.ProcessingStatus.Read:
                    return StickyNoteUpdateManyItemsRequest.StatusEnum.Read;

                case FTM.Data.DB.ProcessingStatus.Informed:
                    return StickyNoteUpdateManyItemsRequest.StatusEnum.Informed;

                // Any status other than Read and Informed is sent as Informed.
                default:
                    return StickyNoteUpdateManyItemsRequest.StatusEnum.Informed;
            }
        }

        /// <summary>
        /// Lets callers pass an optional status and get no status back when none is set.
        /// </summary>
        public static StickyNoteUpdateManyItemsRequest.StatusEnum? ToStickyNoteUpdateManyItemsRequestStatusEnum(this FTM.Data.DB.ProcessingStatus? status)
        {
            if (!status.HasValue)
                return null;
            return status.Value.ToStickyNoteUpdateManyItemsRequestStatusEnum();
        }
    }
}
