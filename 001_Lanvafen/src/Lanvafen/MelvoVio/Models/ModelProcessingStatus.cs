using System;

namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// Processing state of a model.
    /// </summary>
    public class ModelProcessingStatus
    {
        /// <summary>
        /// 0：未处理 1：处理中  2：处理完成   3：处理失败
        /// </summary>
        public Int32 Status { get; set; }
        /// <summary>
        /// Message that goes with the status.
        /// </summary>
        public string Tips { get; set; }
    }
}
