// Placeholder until the map scene example lands.
public static class Program
{
	public static int Main () { return 0; }
}
