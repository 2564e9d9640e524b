/*
 * Holds scene template child size limits as const values, which compile into each caller.
 */
using Microsoft.Win32;
using QuickZip.Windows.Controls;
using RECentral.REGISTRY;

namespace RECentral
{
    public static class CParam
    {
        //SceneTemplate
        public const int SceneTemplateChildMaxWidth = 120;
        public const int SceneTemplateChildMaxHeight = 68;
        
    }
}
