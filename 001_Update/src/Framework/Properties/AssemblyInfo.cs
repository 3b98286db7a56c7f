using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Update")]
[assembly: InternalsVisibleTo("Update.Tests")]
