using System;
using System.Security;
using QuavaNex.VisualStudio.CATSCMBase;

namespace QuavaNex.VisualStudio.WLMModel
{
  /// <summary>
  /// A specification document, optionally referencing a related object
  /// </summary>
  public class WlmSpecificationDocument : WlmGenericDocument
  {
    public const string Typename = "SOLVETORFun_SpecificationDocument";
    public const string DocpolicyValue = "SOLVETORFun_SpecificationDocumentPolicy";


    public WlmSpecificationDocument(string name) : base(name, Typename) { }

    public WlmSpecificationDocument(WlmObject obj) : base(obj) { }


    public override string IconName
        {
            get
            {
                return Typename;
            }
        }

        public override string CreationXML
        {
            get
            {
                string xml;
                xml = "<documents><document type=\"" + Typename + "\" title=\"" + SecurityElement.Escape(Title) + "\" description=\"" +
                      SecurityElement.Escape(Description) + "\" policy=\"" + Policy + "\">";
                if (DocpolicyValue.Equals(Policy))
                {
                    if (RelObject != null)
                        xml += "<referenced type=\"" + RelObject.Type + "\" revision=\"0\" name=\"" + RelObject.Name +
                               "\" id=\"" + RelObject.Id + "\" />";
                }
                xml += "</document></documents>";

                return xml;
            }
        }


  }
}
