// Stand-in for Google's reverse-geocoding server (maps.googleapis.com): the country of a point from a table of country boxes.
using System.Globalization;
using System.Text.RegularExpressions;

public static class GeocodingServer
{
    // Smaller boxes first: where boxes overlap, the smaller country wins.
    static readonly (string code, string name, double south, double north, double west, double east)[] countries =
    {
        ("BY", "Belarus", 51.26, 56.17, 23.18, 32.78),
        ("DE", "Germany", 47.27, 55.06, 5.87, 15.04),
        ("UA", "Ukraine", 44.39, 52.38, 22.14, 40.23),
        ("KZ", "Kazakhstan", 40.57, 53.0, 46.49, 87.36),
        ("US", "United States", 24.52, 49.38, -124.77, -66.95),
        ("RU", "Russia", 41.19, 81.86, 19.64, 180.0)
    };

    public static string Answer(string url)
    {
        // Only latlng is read and any key is ignored, while Google's service refuses requests
        // without a valid key and returns more than one country component.
        Match match = Regex.Match(url, @"latlng=(-?[\d.]+),(-?[\d.]+)");
        if (!match.Success)
            return "<GeocodeResponse><status>INVALID_REQUEST</status></GeocodeResponse>";
        double lat = double.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture);
        double lon = double.Parse(match.Groups[2].Value, CultureInfo.InvariantCulture);
        foreach (var c in countries)
            if (lat >= c.south && lat <= c.north && lon >= c.west && lon <= c.east)
                return "<GeocodeResponse><status>OK</status><result><address_component><long_name>" + c.name + "</long_name><short_name>"
                    + c.code + "</short_name><type>country</type><type>political</type></address_component></result></GeocodeResponse>";
        return "<GeocodeResponse><status>ZERO_RESULTS</status></GeocodeResponse>";
    }
}
