using System;

namespace garmeLia.Business
{
    /// <summary>
    /// A question of a question-and-answer module, with its answer.
    /// </summary>
    public class ud_QA
    {
        public Guid Guid { get; set; }
        public int ModuleId { get; set; }
        public string Title { get; set; }
        public string Question { get; set; }
        public string Answer { get; set; }
        public bool IsPublished { get; set; }
        public bool? IsHot { get; set; }
        public string CreatedByName { get; set; }
        public string CreatedByEmail { get; set; }
        public string CreatedByPhone { get; set; }
        public int CreatedByUserId { get; set; }
        /// <summary>The friendly URL, app-relative ("~/my-question"), or empty.</summary>
        public string ItemUrl { get; set; }
        /// <summary>UTC.</summary>
        public DateTime LastModified { get; set; }
    }
}
