/*
 * Carries a background job's id, numeric status, optional creation time and the account user it
 * belongs to.
 */
using System;

namespace Fennetix.Licensing.Dto.BackgroundJobProcessing
{
    public class JobStatusDto
    {
        public int JobId { get; set; }
        public int Status { get; set; }
        public int StatusName { get; set; }
        public DateTime? CreateAt { get; set; }
        public int AccountUserId { get; set; }
    }
}
