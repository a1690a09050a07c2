using SQLite;

// A row of the Questions table in KBCDB.s3db; Answer is the right option's number, 1 to 4.
public class Questions
{
	[PrimaryKey]
	public int Id { get; set; }
	public string Question { get; set; }
	public string Opt1 { get; set; }
	public string Opt2 { get; set; }
	public string Opt3 { get; set; }
	public string Opt4 { get; set; }
	public int Answer { get; set; }
}
