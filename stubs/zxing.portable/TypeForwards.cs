// Stand-in for the assembly zxing.portable (ZXing.Net's former assembly name): the XAML names
// ZXing.Common.EncodingOptions in it, so the type is forwarded to the served ZXing.Net (assembly zxing).
using System.Runtime.CompilerServices;

[assembly: TypeForwardedTo(typeof(ZXing.Common.EncodingOptions))]
