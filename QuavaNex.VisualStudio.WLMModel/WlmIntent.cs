namespace QuavaNex.VisualStudio.WLMModel
{
    /// <summary>
    /// An intent: the changes of a workspace made for a task, under a title. The task is named by
    /// the "task" attribute and is looked up in the object manager.
    /// </summary>
    public class WlmIntent : WlmObject
    {
        public const string Typename = "intent";
        public const string TaskAttr = "task";

        public WlmIntent(string title) : base(title, Typename)
        {
            Title = title;
        }

        public WlmIntent(WlmObject obj) : base(obj)
        {
        }

        public WlmObject RelatedTask
        {
            get { return WlmObjectManager.Instance.GetObject(GetAttributeValue(TaskAttr)); }
        }
    }
}
