using System;

namespace QuavaNex.VisualStudio.WLMProvider.Model
{
    /// <summary>
    /// Context menu entries of a node
    /// </summary>
    [Flags]
    public enum CoNodeCtxMenus : int
    {
        /// <summary>
        /// Each entry is a single bit so a node can offer several entries at once, combined with |.
        /// </summary>
        AlmCheckout = 0x00000001,
        AlmUnCheckout = 0x2,    // undo check out                         
        /// <summary>
        /// Bits 0x4 and 0x8 are unused; new entries must keep to free single bits.
        /// </summary>
        AlmForceco = 0x10,   // replace(Forcecheckout) when current alm file version <> repository version                                 
        AlmRestore = 0x20,   // restore item when its categorized as "Restore;获取最新的版本；累积更新"                                
        AlmMkElem = 0x40,   // make as new ELM element when its categorized as "Uncontrolled;新增"                                 
        AlmMkData = 0x80,  // make as new ALM data item
        AlmCi = 0x100,   // promote item when its selected             
        /// <summary>
        /// Values above this bit are not ALM actions.
        /// </summary>
        EndOfLine = 0x200,
        Explore = 0x400,   // popup file system explorer                      
        DeleteFile = 0x800,   // delete file from file system only                  
        Compare = 0x1000,  // compare current file with latest                    
        FilterMsg = 0x2000,  // show source control log messages for this file      
        FilterTypes = 0x4000,  // define source control filter             
        AlmForget = 0x00008000,  // forget selected ALM element            
    }
}
