/*
 * Internal enum of three alignments, Upper, Middle and Lower, numbered 0 to 2.
 */
namespace FancyScrollView.Example08
{
    enum Alignment
    {
        Upper,
        Middle,
        Lower
    }
}
