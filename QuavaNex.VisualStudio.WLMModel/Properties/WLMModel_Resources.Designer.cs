namespace QuavaNex.VisualStudio.WLMModel.Properties {
    /// <summary>
    ///   Une classe de ressource fortement typée destinée, entre autres, à la consultation des chaînes localisées.
    /// </summary>
    // Cette classe a été générée automatiquement par la classe StronglyTypedResourceBuilder
    // à l'aide d'un outil, tel que ResGen ou Visual Studio.
    // Pour ajouter ou supprimer un membre, modifiez votre fichier .ResX, puis réexécutez ResGen
    // avec l'option /str ou régénérez votre projet VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class WLMModel_Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal WLMModel_Resources() {
        }
        
        /// <summary>
        ///   Retourne l'instance ResourceManager based en cache utilisée par cette classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("QuavaNex.VisualStudio.WLMModel.Properties.WLMModel.Resources", typeof(WLMModel_Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Remplace la propriété CurrentUICulture du thread actuel pour toutes
        ///   les recherches de ressources à l'aide de cette classe de ressource fortement typée.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à {0} n&apos;est pas dans le modèle.
        /// </summary>
        public static string _0_not_in_the_model {
            get {
                return ResourceManager.GetString("_0_not_in_the_model", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Activate.
        /// </summary>
        public static string Activate {
            get {
                return ResourceManager.GetString("Activate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Associate to current Workspace.
        /// </summary>
        public static string Associate_to_current_Workspace {
            get {
                return ResourceManager.GetString("Associate_to_current_Workspace", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Associate to Workspace.
        /// </summary>
        public static string Associate_to_Workspace {
            get {
                return ResourceManager.GetString("Associate_to_Workspace", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Change text.
        /// </summary>
        public static string Change_text {
            get {
                return ResourceManager.GetString("Change_text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Deactivate.
        /// </summary>
        public static string Deactivate {
            get {
                return ResourceManager.GetString("Deactivate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Delete.
        /// </summary>
        public static string Delete {
            get {
                return ResourceManager.GetString("Delete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Delete intent.
        /// </summary>
        public static string Delete_intent {
            get {
                return ResourceManager.GetString("Delete_intent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Lock this document.
        /// </summary>
        public static string Lock_this_document {
            get {
                return ResourceManager.GetString("Lock_this_document", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Native commands.
        /// </summary>
        public static string Native_commands {
            get {
                return ResourceManager.GetString("Native_commands", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à New intent.
        /// </summary>
        public static string New_intent {
            get {
                return ResourceManager.GetString("New_intent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Open.
        /// </summary>
        public static string Open {
            get {
                return ResourceManager.GetString("Open", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Open associated Workspace: {0}.
        /// </summary>
        public static string Open_associated_Workspace_ {
            get {
                return ResourceManager.GetString("Open_associated_Workspace_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Open this document.
        /// </summary>
        public static string Open_this_document {
            get {
                return ResourceManager.GetString("Open_this_document", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Remove association with Workspace: {0}.
        /// </summary>
        public static string Remove_association_with_Workspace_ {
            get {
                return ResourceManager.GetString("Remove_association_with_Workspace_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à \r\n\r\nUse drag and drop to copy this document to a Windows Folder\r\nyou can also update the document by dropping a new version on it.
        /// </summary>
        public static string rnrnUse_drag_and_drop_to_copy_this_document_to_a_Windows_Folderrnyou_can_also_update_the_document_by_dropping_a_new_version_on_it {
            get {
                return ResourceManager.GetString("rnrnUse_drag_and_drop_to_copy_this_document_to_a_Windows_Folderrnyou_can_also_" +
                        "update_the_document_by_dropping_a_new_version_on_it", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Show working folders.
        /// </summary>
        public static string Show_working_folders {
            get {
                return ResourceManager.GetString("Show_working_folders", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Unlock this document.
        /// </summary>
        public static string Unlock_this_document {
            get {
                return ResourceManager.GetString("Unlock_this_document", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Upload a new version of the document.
        /// </summary>
        public static string Upload_a_new_version_of_the_document {
            get {
                return ResourceManager.GetString("Upload_a_new_version_of_the_document", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Workspace association.
        /// </summary>
        public static string Workspace_association {
            get {
                return ResourceManager.GetString("Workspace_association", resourceCulture);
            }
        }
    }
}
