/// <summary>
/// Keeps track of the current row/column while a kissLayout positions its children:
/// the widest child (plus spacing) in the current column and the tallest in the current row.
/// </summary>
public class kissLayoutFormat
{
    public int MaxWidth = 0;
    public int MaxHeight = 0;

    public void Reset()
    {
        MaxWidth = 0;
        MaxHeight = 0;
    }
}
