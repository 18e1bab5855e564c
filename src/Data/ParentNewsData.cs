using System;
using UnityEngine;

namespace GARRETRA.Data
{
    /// <summary>
    /// Kinds of parent message: words of encouragement with an icon, or a special mission.
    /// </summary>
    public enum ParentNewsType
    {
        SEMANGAT,
        MISI_KHUSUS
    }

    /// <summary>
    /// A message a parent sent to the child through the parent app.
    /// </summary>
    [Serializable]
    public class ParentNewsData
    {
        public string Id;
        public ParentNewsType Type;
        public string CreateDate;
        public string Message;
        public string IconUrl;

        /// <summary>
        /// Downloaded from IconUrl when the message is opened; not saved.
        /// </summary>
        [NonSerialized]
        public Texture2D Icon;

        /// <summary>
        /// The type as the server names it, e.g. "SEMANGAT"; an unknown name is a special mission.
        /// </summary>
        public ParentNewsData(string id, string type, string createDate, string message, string iconUrl)
        {
            Id = id;
            Type = string.Equals(type, ParentNewsType.SEMANGAT.ToString(), StringComparison.OrdinalIgnoreCase) ? ParentNewsType.SEMANGAT : ParentNewsType.MISI_KHUSUS;
            CreateDate = createDate;
            Message = message;
            IconUrl = iconUrl;
        }
    }
}
