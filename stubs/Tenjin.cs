// Stand-in for the Tenjin SDK (install attribution), which can't be had here: it reports
// nothing anywhere, it writes a line where the SDK would open a session.
using System;

public class Tenjin
{
    private readonly string apiKey;

    private Tenjin(string apiKey) => this.apiKey = apiKey;

    public static Tenjin getInstance(string apiKey) => new Tenjin(apiKey);

    public void Connect() => Console.WriteLine("Tenjin: connected as " + apiKey);
}
