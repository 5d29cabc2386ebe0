using System.Xml.Serialization;
using Windows.ApplicationModel;
using Windows.System;

namespace Ui0034
{
}
