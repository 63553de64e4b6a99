/*
 * An invoice's id with its repdt and unldt dates, either of which may be null.
 */
using System;

namespace TransPortal.Models
{
    public class TRANSINVOICE1
    {
        public int id { get; set; }
        public DateTime? repdt { get; set; }
        public DateTime? unldt { get; set; }
    }
}
