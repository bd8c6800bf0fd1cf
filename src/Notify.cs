/// <summary>
/// Messages of one part of the game, named after it.
/// </summary>
public class Notify
{
    public string Name { get; private set; }

    public Notify(string name)
    {
        Name = name;
    }
}
