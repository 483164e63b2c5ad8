/*
 * Receives one CSV row as its cells and their count.
 */
using System.Collections.Generic;

namespace AS
{
    public delegate void CSVParserCallback(List<string> list, int length);
}
