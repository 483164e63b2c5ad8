// Stand-in for the NativeShare plug-in: the share sheet prints what it would share and checks the attached files.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class NativeShare
{
    private string _subject = string.Empty, _text = string.Empty, _title = string.Empty;
    private readonly List<string> _files = new List<string>();

    public NativeShare SetSubject(string subject) { _subject = subject; return this; }
    public NativeShare SetText(string text) { _text = text; return this; }
    public NativeShare SetTitle(string title) { _title = title; return this; }
    public NativeShare AddFile(string filePath) { _files.Add(filePath); return this; }

    public void Share()
    {
        Debug.Log($"NativeShare: subject \"{_subject}\", text \"{_text}\", title \"{_title}\", files [{string.Join(", ", _files)}]");
        foreach (var file in _files)
        {
            if (!File.Exists(file)) Debug.LogError("NativeShare: file not found: " + file);
        }
    }
}
