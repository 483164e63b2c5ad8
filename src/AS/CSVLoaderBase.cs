/*
 * Splits CSV text into lines and each line into cells, handing every non-empty line's cells to the
 * callback a subclass sets. Load creates one shared list and, for each line, clears it, fills it
 * through CollectLineData and passes it with its cell count to callback. loadedCallback runs once,
 * after all lines are done.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AS {
    public abstract class CSVLoaderBase {

        protected CSVLoaderBase() {

        }


        protected CSVParserCallback callback { get; set; }
        protected List<string> _lineList { get; set; }
        protected bool Break { get; set; }


        /// <summary>
        /// Walks the line once. startTrim marks where the current cell begins, and
        /// startTrimCharacter holds the quote that opened it, if any. A comma inside quotes is
        /// skipped until a comma follows the closing quote. Example: a,"b,c",d gives a, then b,c
        /// (quotes removed, comma kept), then d, returning 3. Needs _lineList already created, and
        /// returns the list's total count, so the caller clears it first.
        /// </summary>
        protected int CollectLineData(string line) {
            int startTrim = 0;
            char startTrimCharacter = '\0';

            for (int i = 0; i < line.Length; i++) {
                if (line[i] == '"' || line[i] == '\'') { // 'data'
                    // A quote only opens a quoted cell when it is the cell's first character.
                    if (startTrim == i) {
                        startTrimCharacter = line[i];
                    } else if (i == line.Length - 1) {
                        if (startTrimCharacter == '\0') {
                            string word = line.Substring(startTrim, i - startTrim + 1);
                            _lineList.Add(word);
                        } else if (line[i] == startTrimCharacter) {
                            string word = line.Substring(startTrim + 1, i - startTrim - 1);
                            _lineList.Add(word);
                            startTrimCharacter = '\0';
                        } else {
                            continue;
                        }
                        startTrim = i + 1;
                    }
                } else if (line[i] == ',') { // ,data,
                    if (startTrimCharacter == '\0') {
                        string word = line.Substring(startTrim, i - startTrim);
                        _lineList.Add(word);
                    } else if (line[i - 1] == startTrimCharacter) {
                        string word = line.Substring(startTrim + 1, i - startTrim - 2);
                        _lineList.Add(word);
                        startTrimCharacter = '\0';
                    } else {
                        continue;
                    }
                    startTrim = i + 1;
                } else if (i == line.Length - 1) {
                    if (startTrimCharacter == '\0') {
                        string word = line.Substring(startTrim, i - startTrim + 1);
                        _lineList.Add(word);
                    } else if (line[i - 1] == startTrimCharacter) {
                        string word = line.Substring(startTrim + 1, i - startTrim);
                        _lineList.Add(word);
                        startTrimCharacter = '\0';
                    } else {
                        continue;
                    }
                    startTrim = i + 1;
                }
            }

            // ,data, : the separator at the end opens one more, empty cell.
            if (startTrim == line.Length && line.Length > 0 && line[line.Length - 1] == ',') {
                _lineList.Add(string.Empty);
            }

            return _lineList.Count;
        }

        public void Load(string text, System.Action loadedCallback = null) {
            if (text == null)
                return;

            _lineList = new List<string>();

            // Splitting on \r and \n separately turns each \r\n into an empty entry, which the
            // length check below skips.
            string[] lines = text.Split(new char[] { '\r', '\n' });
            for (int i = 0; i < lines.Length; i++) {
                if (lines[i].Length > 0) {
                        // The callback gets the same list instance for every line, and it is
                        // cleared here, so a callback that keeps cells must copy them. With no
                        // callback set, lines are not parsed at all.
                        _lineList.Clear();
                        if (callback != null) {
                            callback(_lineList, CollectLineData(lines[i]));
                        }
                }
            }
            
            if(loadedCallback != null) {
                loadedCallback();
            }
        }
    }
}
