using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("SHARP.Advance.Win.Tests")]
