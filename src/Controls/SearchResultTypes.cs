/*
 * Lists the kinds of item a search result can point to, from scenes and frames to scripts and
 * markup.
 */
namespace DalraNia.Controls {
    internal enum SearchResultTypes {
        Scene
        , Layer
        , Timeline
        , Frame
        , Frames
        , ScriptFrame
        , Item
        , Help
        , Script
        , CSS
        , XML
        , HTML
    }
}
