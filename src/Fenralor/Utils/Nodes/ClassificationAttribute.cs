using System;

namespace Fenralor.Utils.Nodes {
    /// <summary>
    /// Names the classification a class belongs to, such as <see cref="Flow.Constants.FLOW_CLASSIFICATION"/>.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ClassificationAttribute : Attribute {
        private readonly string classification;

        public ClassificationAttribute(string classification) {
            this.classification = classification;
        }

        public string Classification { get { return classification; } }
    }
}
