/*
 * Two enums name splitter-bar orientations and ways of hiding iframes.
 */
namespace TSplitter
{
    public enum SplitterBarIFrameHiding
    {
        DoNotHide = 0,
        UseVisibility = 1,
        UseDisplay = 2
    }

    public enum SplitterBarOrientations
    {
        Vertical = 0,
        Horizontal =1
    }
}
