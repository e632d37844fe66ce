/// <summary>
/// Declares an empty class whose constructor takes no arguments and does nothing.
/// </summary>
public class Rule
{
	public Rule()
	{
	}
}
