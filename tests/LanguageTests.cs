/*
 * Checks that each language dictionary gives a non-empty value for every resource key the program
 * uses. Keys are collected from Resources[...] lookups in the C# sources and from {DynamicResource
 * ...} bindings in the XAML files.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

public static class Repo
{
    /// <summary>
    /// Found by climbing from the test's output folder until a folder holds src/pelvaNor.csproj. If
    /// no folder does, the walk ends in an exception after passing the root.
    /// </summary>
    public static readonly string Src = Find(AppContext.BaseDirectory);

    private static string Find(string folder)
    {
        while (!File.Exists(Path.Combine(folder, "src", "pelvaNor.csproj")))
        {
            folder = Path.GetDirectoryName(folder);
        }
        return Path.Combine(folder, "src");
    }
}

public class LanguageTests
{
    [Theory]
    [InlineData("lang.ru-RU.xaml")]
    [InlineData("lang.eu-US.xaml")]
    public void DictionaryDefinesEveryKeyTheCodeReads(string dictionary)
    {
        // Only quoted word literals inside the brackets are taken, so Resources["MsInfoStart"]
        // yields MsInfoStart. A key held in a variable is not collected.
        var code = Directory.GetFiles(Repo.Src, "*.cs", SearchOption.AllDirectories)
            .SelectMany(file => Regex.Matches(File.ReadAllText(file), @"Resources\[([^\]]+)\]"))
            .SelectMany(read => Regex.Matches(read.Groups[1].Value, "\"(\\w+)\""));
        var xaml = Directory.GetFiles(Repo.Src, "*.xaml", SearchOption.AllDirectories)
            .SelectMany(file => Regex.Matches(File.ReadAllText(file), @"\{DynamicResource (\w+)\}"));
        var keys = code.Concat(xaml).Select(match => match.Groups[1].Value).Distinct().ToList();

        // Entries with blank text are treated as undefined, so an empty translation fails the test
        // just like a missing one.
        var defined = XDocument.Load(Path.Combine(Repo.Src, "Resources", "Language", dictionary)).Root.Elements()
            .Where(entry => !string.IsNullOrWhiteSpace(entry.Value))
            .Select(entry => (string)entry.Attribute(XName.Get("Key", "http://schemas.microsoft.com/winfx/2006/xaml")))
            .ToList();

        // Ensures the patterns actually matched keys, so the next assertion cannot pass on an
        // empty list.
        Assert.True(keys.Count > 60);
        Assert.Empty(keys.Except(defined));
    }
}
