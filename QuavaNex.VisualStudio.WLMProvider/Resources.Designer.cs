namespace QuavaNex.VisualStudio.WLMProvider {
    /// <summary>
    ///   Une classe de ressource fortement typée destinée, entre autres, à la consultation des chaînes localisées.
    /// </summary>
    // Cette classe a été générée automatiquement par la classe StronglyTypedResourceBuilder
    // à l'aide d'un outil, tel que ResGen ou Visual Studio.
    // Pour ajouter ou supprimer un membre, modifiez votre fichier .ResX, puis réexécutez ResGen
    // avec l'option /str ou régénérez votre projet VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Retourne l'instance ResourceManager mise en cache utilisée par cette classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("QuavaNex.VisualStudio.WLMProvider.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Remplace la propriété CurrentUICulture du thread actuel pour toutes
        ///   les recherches de ressource à l'aide de cette classe de ressource fortement typée.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string __3DS_ALM_Open {
            get {
                return ResourceManager.GetString("__3DS_ALM_Open", resourceCulture);
            }
        }
        
        internal static string _107 {
            get {
                return ResourceManager.GetString("107", resourceCulture);
            }
        }
        
        internal static string _A_Data_Has_Been_Added_To_A_Framework__Verify_If_A_Solution_Has_To_Be_Refreshed {
            get {
                return ResourceManager.GetString("_A_Data_Has_Been_Added_To_A_Framework__Verify_If_A_Solution_Has_To_Be_Refreshed" +
                        "", resourceCulture);
            }
        }
        
        internal static string _All_the_modifications_outside_ALM_will_be_lost_ {
            get {
                return ResourceManager.GetString("_All_the_modifications_outside_ALM_will_be_lost_", resourceCulture);
            }
        }
        
        internal static string _Check_list {
            get {
                return ResourceManager.GetString("_Check_list", resourceCulture);
            }
        }
        
        internal static string _Commit {
            get {
                return ResourceManager.GetString("_Commit", resourceCulture);
            }
        }
        
        internal static string _Confirm_Deletion {
            get {
                return ResourceManager.GetString("_Confirm_Deletion", resourceCulture);
            }
        }
        
        internal static string _Conflicts_to_solve {
            get {
                return ResourceManager.GetString("_Conflicts_to_solve", resourceCulture);
            }
        }
        
        internal static string _Data_Creation {
            get {
                return ResourceManager.GetString("_Data_Creation", resourceCulture);
            }
        }
        
        internal static string _Deletion {
            get {
                return ResourceManager.GetString("_Deletion", resourceCulture);
            }
        }
        
        internal static string _Do_you_want_to_keep_the_association_with_the_tasks__ {
            get {
                return ResourceManager.GetString("_Do_you_want_to_keep_the_association_with_the_tasks__", resourceCulture);
            }
        }
        
        internal static string _Does_not_exist_yet_in_drop_41 {
            get {
                return ResourceManager.GetString("_Does_not_exist_yet_in_drop_41", resourceCulture);
            }
        }
        
        internal static string _Edit_File {
            get {
                return ResourceManager.GetString("_Edit_File", resourceCulture);
            }
        }
        
        internal static string _Initializing_environment___ {
            get {
                return ResourceManager.GetString("_Initializing_environment___", resourceCulture);
            }
        }
        
        internal static string _No_local_workspace_found {
            get {
                return ResourceManager.GetString("_No_local_workspace_found", resourceCulture);
            }
        }
        
        internal static string _No_modification_found {
            get {
                return ResourceManager.GetString("_No_modification_found", resourceCulture);
            }
        }
        
        internal static string _Nothing_to_commit {
            get {
                return ResourceManager.GetString("_Nothing_to_commit", resourceCulture);
            }
        }
        
        internal static string _Pending_changes {
            get {
                return ResourceManager.GetString("_Pending_changes", resourceCulture);
            }
        }
        
        internal static string _Pending_changes__ {
            get {
                return ResourceManager.GetString("_Pending_changes__", resourceCulture);
            }
        }
        
        internal static string _Pending_promotion {
            get {
                return ResourceManager.GetString("_Pending_promotion", resourceCulture);
            }
        }
        
        internal static string _Pending_Synchro {
            get {
                return ResourceManager.GetString("_Pending_Synchro", resourceCulture);
            }
        }
        
        internal static string _Pending_Synchro__ {
            get {
                return ResourceManager.GetString("_Pending_Synchro__", resourceCulture);
            }
        }
        
        internal static string _Please_associate_a_task_before_modifying_files {
            get {
                return ResourceManager.GetString("_Please_associate_a_task_before_modifying_files", resourceCulture);
            }
        }
        
        internal static string _Please_associate_a_task_first {
            get {
                return ResourceManager.GetString("_Please_associate_a_task_first", resourceCulture);
            }
        }
        
        internal static string _Please_define_the_WLM_Init_path_under_Tools_Options {
            get {
                return ResourceManager.GetString("_Please_define_the_WLM_Init_path_under_Tools_Options", resourceCulture);
            }
        }
        
        internal static string _Promote {
            get {
                return ResourceManager.GetString("_Promote", resourceCulture);
            }
        }
        
        internal static string _Promotion_list_seems_to_be_empty {
            get {
                return ResourceManager.GetString("_Promotion_list_seems_to_be_empty", resourceCulture);
            }
        }
        
        internal static string _Remove_Acquisition {
            get {
                return ResourceManager.GetString("_Remove_Acquisition", resourceCulture);
            }
        }
        
        internal static string _Restore_workspace {
            get {
                return ResourceManager.GetString("_Restore_workspace", resourceCulture);
            }
        }
        
        internal static string _Root_node_not_built {
            get {
                return ResourceManager.GetString("_Root_node_not_built", resourceCulture);
            }
        }
        
        internal static string _save_File {
            get {
                return ResourceManager.GetString("_save_File", resourceCulture);
            }
        }
        
        internal static string _Simulate_commit {
            get {
                return ResourceManager.GetString("_Simulate_commit", resourceCulture);
            }
        }
        
        internal static string _Switch_to_new_workspace_failed {
            get {
                return ResourceManager.GetString("_Switch_to_new_workspace_failed", resourceCulture);
            }
        }
        
        internal static string _Validations {
            get {
                return ResourceManager.GetString("_Validations", resourceCulture);
            }
        }
        
        internal static string _Workspace_initialization_failed {
            get {
                return ResourceManager.GetString("_Workspace_initialization_failed", resourceCulture);
            }
        }
        
        internal static string CanNotCreateWindow {
            get {
                return ResourceManager.GetString("CanNotCreateWindow", resourceCulture);
            }
        }
        
        internal static string ToolWindowTitle {
            get {
                return ResourceManager.GetString("ToolWindowTitle", resourceCulture);
            }
        }
    }
}
