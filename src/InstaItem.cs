/// <summary>
/// One picture of the gallery: the links of its two sizes and what the single view shows with it.
/// </summary>
public class InstaItem {

	public string linkSmall;
	public string linkMedium;
	public string author;
	public string date;
	public string description;
}
