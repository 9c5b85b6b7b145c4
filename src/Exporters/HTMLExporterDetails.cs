/*
 * Holds the options and shared state for exporting an animation as a web page; the line-break
 * strings are null unless debugging is on.
 */
using System.Collections.Generic;
using Drarevex.Core;
using Drarevex.Common;

namespace DalraNia.Exporters
{
    class HTMLExporterDetails
    {
        public string E = "\r\n";
        public string ER = "\\r\\n";
        public Dictionary<string, bool> SoundsUsed = new Dictionary<string, bool>();
        public string ImageFolderName;
        public int Rate = 12;
        public bool IsWidget, UsePlugins, IsHTML5, ShowErrors, Success, AllowWebApp, AllowCacheOffline;
        public HTMLExporterDetails(bool NewIsHTML5, bool NewIsWidget, bool NewUsePlugins, bool NewShowErrors, bool Debug)
        {
            // Concatenating null adds nothing in C#, so with Debug off the generated text gets no
            // line breaks; ER is the same break written as escape sequences.
            if (!Debug) { E = null; ER = null; }
            IsWidget = NewIsWidget;
            UsePlugins = NewUsePlugins;
            IsHTML5 = NewIsHTML5;
            ShowErrors = NewShowErrors;
        }
    }
}
