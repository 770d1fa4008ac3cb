/*
 * Pairs a name string with a 3D position as public fields.
 */
using System.Xml.Serialization;
using System.Xml.Schema;
using Microsoft.Xna.Framework;
namespace helperLibrary
{
    public class system
    {
        public string name;
        public Vector3 position;
    }
}
