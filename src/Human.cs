/// <summary>
/// Holds one person's name, set when created and changeable later.
/// </summary>
public class Human
{
	public Human(string name)
	{
		Name = name;
	}

	public string Name {
		get;
		set;
	}
}
