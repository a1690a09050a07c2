// One entry of the more-games list.
public class StaticDetails
{
	public int Id;
	public string Name;
	public string Link;
	public string IconLink;

	public StaticDetails (int id, string name, string link, string iconLink)
	{
		Id = id;
		Name = name;
		Link = link;
		IconLink = iconLink;
	}
}
