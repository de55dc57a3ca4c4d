namespace QuavaNex.VisualStudio.WLMProvider.Properties {
    using System;
    
    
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
    internal class WLMProvider_Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal WLMProvider_Resources() {
        }
        
        /// <summary>
        ///   Retourne l'instance ResourceManager, mise en cache, utilisée par cette classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("QuavaNex.VisualStudio.WLMProvider.Properties.WLMProvider.Resources" +
                            "", typeof(WLMProvider_Resources).Assembly);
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
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à FENDELOR ALM.
        /// </summary>
        internal static string _FENDELOR_ALM {
            get {
                return ResourceManager.GetString("_FENDELOR_ALM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à FENDELOR Alm command.
        /// </summary>
        internal static string _FENDELOR_Alm_command {
            get {
                return ResourceManager.GetString("_FENDELOR_Alm_command", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à FENDELOR ALM Helper.
        /// </summary>
        internal static string _FENDELOR_ALM_Helper {
            get {
                return ResourceManager.GetString("_FENDELOR_ALM_Helper", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à FENDELOR command.
        /// </summary>
        internal static string _FENDELOR_command {
            get {
                return ResourceManager.GetString("_FENDELOR_command", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à A file is Read-only.
        /// </summary>
        internal static string A_file_is_Read_only {
            get {
                return ResourceManager.GetString("A_file_is_Read_only", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à A workspace cannot be deleted.
        /// </summary>
        internal static string A_workspace_cannot_be_deleted {
            get {
                return ResourceManager.GetString("A_workspace_cannot_be_deleted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Add to ALM.
        /// </summary>
        internal static string Add_to_ALM {
            get {
                return ResourceManager.GetString("Add_to_ALM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Add/Remove Conflict detected on &apos;{0}&apos;.
        /// </summary>
        internal static string AddRemove_Conflict_detected_on_0 {
            get {
                return ResourceManager.GetString("AddRemove_Conflict_detected_on_0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à ALM.
        /// </summary>
        internal static string ALM {
            get {
                return ResourceManager.GetString("ALM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à ALM helper.
        /// </summary>
        internal static string ALM_helper {
            get {
                return ResourceManager.GetString("ALM_helper", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à ALM Source Control.
        /// </summary>
        internal static string ALM_Source_Control {
            get {
                return ResourceManager.GetString("ALM_Source_Control", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Are You Sure You Want To Delete This?.
        /// </summary>
        internal static string Are_You_Sure_You_Want_To_Delete_This {
            get {
                return ResourceManager.GetString("Are_You_Sure_You_Want_To_Delete_This", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Can not synchronize. You need to solve your conflicts first.
        /// </summary>
        internal static string Can_not_synchronize_You_need_to_solve_your_conflicts_first {
            get {
                return ResourceManager.GetString("Can_not_synchronize_You_need_to_solve_your_conflicts_first", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Change Workspace.
        /// </summary>
        internal static string Change_Workspace {
            get {
                return ResourceManager.GetString("Change_Workspace", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Commit.
        /// </summary>
        internal static string Commit {
            get {
                return ResourceManager.GetString("Commit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Commit local changes.
        /// </summary>
        internal static string Commit_local_changes {
            get {
                return ResourceManager.GetString("Commit_local_changes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Compute list.
        /// </summary>
        internal static string Compute_list {
            get {
                return ResourceManager.GetString("Compute_list", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Compute pending list.
        /// </summary>
        internal static string Compute_pending_list {
            get {
                return ResourceManager.GetString("Compute_pending_list", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Compute promotion list.
        /// </summary>
        internal static string Compute_promotion_list {
            get {
                return ResourceManager.GetString("Compute_promotion_list", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Conflicts to solve : {0}.
        /// </summary>
        internal static string Conflicts_to_solve_0 {
            get {
                return ResourceManager.GetString("Conflicts_to_solve_0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Content conflict detected on &apos;{0}&apos;.
        /// </summary>
        internal static string Content_conflict_detected_on_0 {
            get {
                return ResourceManager.GetString("Content_conflict_detected_on_0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Debug.
        /// </summary>
        internal static string Debug {
            get {
                return ResourceManager.GetString("Debug", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à DEBUG: cache.
        /// </summary>
        internal static string DEBUG_cache {
            get {
                return ResourceManager.GetString("DEBUG_cache", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à DEBUG: Espaces de travail.
        /// </summary>
        internal static string DEBUG_Espaces_de_travail {
            get {
                return ResourceManager.GetString("DEBUG_Espaces_de_travail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Deleted outside SCM.
        /// </summary>
        internal static string Deleted_outside_SCM {
            get {
                return ResourceManager.GetString("Deleted_outside_SCM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Do you want to remove acquisition of &apos;{0}&apos; ?.
        /// </summary>
        internal static string Do_you_want_to_remove_acquisition_of_0_ {
            get {
                return ResourceManager.GetString("Do_you_want_to_remove_acquisition_of_0_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Edit a read-only file.
        /// </summary>
        internal static string Edit_a_read_only_file {
            get {
                return ResourceManager.GetString("Edit_a_read_only_file", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Edit a Readonly file.
        /// </summary>
        internal static string Edit_a_Readonly_file {
            get {
                return ResourceManager.GetString("Edit_a_Readonly_file", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Error during get workspace.
        /// </summary>
        internal static string Error_during_get_workspace {
            get {
                return ResourceManager.GetString("Error_during_get_workspace", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Exception while renaming document &apos;{0}&apos; to &apos;{1}.
        /// </summary>
        internal static string Exception_while_renaming_document_ {
            get {
                return ResourceManager.GetString("Exception_while_renaming_document_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Explore.
        /// </summary>
        internal static string Explore {
            get {
                return ResourceManager.GetString("Explore", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Force Check out.
        /// </summary>
        internal static string Force_Check_out {
            get {
                return ResourceManager.GetString("Force_Check_out", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Get elements status.
        /// </summary>
        internal static string Get_elements_status {
            get {
                return ResourceManager.GetString("Get_elements_status", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Internal Error.
        /// </summary>
        internal static string Internal_Error {
            get {
                return ResourceManager.GetString("Internal_Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à List check outed files.
        /// </summary>
        internal static string List_check_outed_files {
            get {
                return ResourceManager.GetString("List_check_outed_files", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Local workspace is ready for work.
        /// </summary>
        internal static string Local_workspace_is_ready_for_work {
            get {
                return ResourceManager.GetString("Local_workspace_is_ready_for_work", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Local workspace projection.
        /// </summary>
        internal static string Local_workspace_projection {
            get {
                return ResourceManager.GetString("Local_workspace_projection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à MKMK Workspace for WLM.
        /// </summary>
        internal static string MKMK_Workspace_for_WLM {
            get {
                return ResourceManager.GetString("MKMK_Workspace_for_WLM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Move conflict detected on &apos;{0}&apos;.
        /// </summary>
        internal static string Move_conflict_detected_on_0 {
            get {
                return ResourceManager.GetString("Move_conflict_detected_on_0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à OTHER.
        /// </summary>
        internal static string OTHER {
            get {
                return ResourceManager.GetString("OTHER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Pending promotion ...
        /// </summary>
        internal static string Pending_promotion_ {
            get {
                return ResourceManager.GetString("Pending_promotion_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à You are not connected to the information system. Please connect before using this command.
        /// </summary>
        internal static string Please_connect_before_using_this_command {
            get {
                return ResourceManager.GetString("Please_connect_before_using_this_command", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Promote to parent workspace.
        /// </summary>
        internal static string Promote_to_parent_workspace {
            get {
                return ResourceManager.GetString("Promote_to_parent_workspace", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Refresh local projection.
        /// </summary>
        internal static string Refresh_local_projection {
            get {
                return ResourceManager.GetString("Refresh_local_projection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Refresh tools.
        /// </summary>
        internal static string Refresh_tools {
            get {
                return ResourceManager.GetString("Refresh_tools", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Remote workspace.
        /// </summary>
        internal static string Remote_workspace {
            get {
                return ResourceManager.GetString("Remote_workspace", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Remove Element.
        /// </summary>
        internal static string Remove_Element {
            get {
                return ResourceManager.GetString("Remove_Element", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Restore file.
        /// </summary>
        internal static string Restore_file {
            get {
                return ResourceManager.GetString("Restore_file", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Restore object.
        /// </summary>
        internal static string Restore_object {
            get {
                return ResourceManager.GetString("Restore_object", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Solve add/remove conflict ....
        /// </summary>
        internal static string Solve_addremove_conflict {
            get {
                return ResourceManager.GetString("Solve_addremove_conflict", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Solve content conflict ....
        /// </summary>
        internal static string Solve_content_conflict {
            get {
                return ResourceManager.GetString("Solve_content_conflict", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Solve move conflict ....
        /// </summary>
        internal static string Solve_move_conflict {
            get {
                return ResourceManager.GetString("Solve_move_conflict", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Start new validation.
        /// </summary>
        internal static string Start_new_validation {
            get {
                return ResourceManager.GetString("Start_new_validation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Start validation.
        /// </summary>
        internal static string Start_validation {
            get {
                return ResourceManager.GetString("Start_validation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Sync with parent workspace.
        /// </summary>
        internal static string Sync_with_parent_workspace {
            get {
                return ResourceManager.GetString("Sync_with_parent_workspace", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Synchronize workspace.
        /// </summary>
        internal static string Synchronize_workspace {
            get {
                return ResourceManager.GetString("Synchronize_workspace", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Tou are not connected to the information system. Please connect.
        /// </summary>
        internal static string Tou_are_not_connected_to_the_information_system_Please_connect {
            get {
                return ResourceManager.GetString("Tou_are_not_connected_to_the_information_system_Please_connect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Validation ended.
        /// </summary>
        internal static string Validation_ended {
            get {
                return ResourceManager.GetString("Validation_ended", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Validation was aborted.
        /// </summary>
        internal static string Validation_was_aborted {
            get {
                return ResourceManager.GetString("Validation_was_aborted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Waiting merges.
        /// </summary>
        internal static string Waiting_merges {
            get {
                return ResourceManager.GetString("Waiting_merges", resourceCulture);
            }
        }
    }
}
