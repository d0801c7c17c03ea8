/*
 * Holds the state of one receipt upload: retailer, group, date, total, per-deal quantities,
 * captured media files and a count of uploaded parts. Its properties are plain fields with no
 * validation. ClearImages is its one behavior, and it resets the image list and the part count
 * together.
 */
using System;
using System.Collections.Generic;
using ApiServices;
using Plugin.Media.Abstractions;

namespace ClickSnap.Upload.Models
{
    public class ReceiptUploadModel
    {
        private string retailerId;
        private int groupId;
        private DateTime receiptDate;
        private Dictionary<int, int> dealQuantities;
        private IList<MediaFile> filePaths;
        private int uploadedParts;
        private int instoreReceiptId;
        private decimal receiptTotal;

        public string RetailerId { get => retailerId; set => retailerId = value; }
        public int GroupId { get => groupId; set => groupId = value; }
        public DateTime ReceiptDate { get => receiptDate; set => receiptDate = value; }
        public Dictionary<int, int> DealQuantities { get => dealQuantities; set => dealQuantities = value; }
        public IList<MediaFile> FilePaths { get => filePaths; set => filePaths = value; }
        public int UploadedParts { get => uploadedParts; set => uploadedParts = value; }
        public int InstoreReceiptId { get => instoreReceiptId; set => instoreReceiptId = value; }
        public decimal ReceiptTotal { get => receiptTotal; set => receiptTotal = value; }

        public void ClearImages()
        {
            // FilePaths must be assigned before this call, or it throws a NullReferenceException.
            FilePaths.Clear();

            // The counter is reset from ResourceData rather than a literal, so the count stays in
            // step with the emptied list.
            UploadedParts = ResourceData.GetInt(4);
        }
    }
}
