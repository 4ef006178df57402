// Stand-in for the Xceed WPF toolkit, which is not served here: maps the toolkit's XAML namespace
// onto this assembly, so xmlns:xctk="http://schemas.xceed.com/wpf/xaml/toolkit" finds its types.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]
[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit.Primitives")]
