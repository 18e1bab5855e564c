using UnityEngine;
using System.Linq;
using System.Text.RegularExpressions;

namespace GARRETRA.Utility 
{
    public class CSVReader
    {
	    public static void DebugOutputGrid( string[,] grid )
	    {
		    string textOutput = "";
		    // GetUpperBound is the last index, so this skips the extra column and row that
		    // SplitCsvGrid allocates. The text it builds is never logged or returned.
		    for (int y = 0; y < grid.GetUpperBound(1); y++) {
			    for (int x = 0; x < grid.GetUpperBound(0); x++) {
				    textOutput += grid[x,y];
				    textOutput += "|";
			    }
			    textOutput += "\n";
		    }
	    }

	    public static string[,] SplitCsvGrid( string csvText )
	    {
		    // Splits on '\n' only; a trailing '\r' on each line is left out by the line regex.
		    string[] lines = csvText.Split("\n"[0]); 
		
		    // find the max width of the grid
		    int width = 0; 
		    for ( int i = 0; i < lines.Length; i++ )
		    {
			    string[] row = SplitCsvLine( lines[i] ); 
			    width = Mathf.Max( width, row.Length );
		    }
		
		    // creates new 2D string grid to output to
		    string[,] outputGrid = new string[width + 1, lines.Length + 1]; 
		    for ( int y = 0; y < lines.Length; y++ )
		    {
			    string[] row = SplitCsvLine( lines[y] ); 
			    for ( int x = 0; x < row.Length; x++ ) 
			    {
				    outputGrid[x,y] = row[x];
				
				    // This line was to replace "" with " in my output. 
				    // Include or edit it as you wish.
				    outputGrid[x,y] = outputGrid[x,y].Replace("\"\"", "\"");
			    }
		    }
		
		    return outputGrid;
	    }

	    public static string[] SplitCsvLine( string line )
	    {
		    // Each match is one field: an empty field before a comma, a quoted field allowing
		    // doubled quotes, or an unquoted run up to a comma or line break.
		    return (from System.Text.RegularExpressions.Match m in System.Text.RegularExpressions.Regex.Matches(line, @"(((?<x>(?=[,\r\n]+))|""(?<x>([^""]|"""")+)""|(?<x>[^,\r\n]+)),?)", System.Text.RegularExpressions.RegexOptions.ExplicitCapture) select m.Groups[1].Value).ToArray();
	    }
    }
}
