// Stand-in for SharpKml's parser: turns the XML of a KML document into the Dom elements the app
// reads. Elements are matched by local name in the KML namespaces (or none); Google's gx
// extensions and elements the Dom has no place for are skipped.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using SharpKml.Base;
using SharpKml.Dom;

namespace SharpKml.Engine
{
    /// <summary>
    /// Parses recursively from the root: a feature collects its inline styles, then child features
    /// or one geometry, Polygon and MultiGeometry nest further geometries, and each parsed object
    /// is attached to its parent through AddChild before being stored in the parent's property or
    /// list. Much less is read than SharpKml's parser reads.
    /// </summary>
    internal static class KmlReader
    {
        private static readonly Regex SpaceAroundComma = new Regex(@"\s*,\s*");
        private static readonly char[] Whitespace = { ' ', '\t', '\r', '\n' };

        /// <summary>The element for a document's root, or null when it is not a KML element.</summary>
        public static Element ReadRoot(XElement xml)
        {
            if (xml == null || !IsKml(xml))
            {
                return null;
            }

            if (xml.Name.LocalName == "kml")
            {
                var kml = new Kml();
                foreach (var child in KmlChildren(xml))
                {
                    var feature = ReadFeature(child);
                    if (feature != null && kml.Feature == null)
                    {
                        kml.Feature = kml.AddChild(feature);
                    }
                }

                return kml;
            }

            return (Element)ReadFeature(xml) ?? (Element)ReadGeometry(xml) ?? ReadStyleSelector(xml);
        }

        private static Feature ReadFeature(XElement xml)
        {
            Feature feature;
            switch (xml.Name.LocalName)
            {
                case "Document": feature = new Document(); break;
                case "Folder": feature = new Folder(); break;
                case "Placemark": feature = new Placemark(); break;
                case "GroundOverlay": feature = new GroundOverlay(); break;
                default: return null;
            }

            // Only id, name, description, snippet, styleUrl, inline styles, child features,
            // geometry, and the overlay's Icon and LatLonBox are read here; SharpKml's parser also
            // fills visibility, time, ExtendedData and the other Feature elements, which this stub
            // drops.
            feature.Id = Attribute(xml, "id");
            foreach (var child in KmlChildren(xml))
            {
                switch (child.Name.LocalName)
                {
                    case "name":
                        feature.Name = child.Value.Trim();
                        break;
                    case "description":
                        feature.Description = feature.AddChild(new Description { Text = child.Value.Trim() });
                        break;
                    case "Snippet":
                    case "snippet":
                        feature.Snippet = feature.AddChild(new Snippet { Text = child.Value.Trim() });
                        break;
                    case "styleUrl":
                        feature.StyleUrl = ReadUri(child);
                        break;
                    case "Style":
                    case "StyleMap":
                        feature.AddChild(ReadStyleSelector(child));
                        break;
                    default:
                        ReadFeaturePart(feature, child);
                        break;
                }
            }

            return feature;
        }

        private static void ReadFeaturePart(Feature feature, XElement child)
        {
            switch (feature)
            {
                case Container container:
                    var inner = ReadFeature(child);
                    if (inner != null)
                    {
                        container.FeatureList.Add(container.AddChild(inner));
                    }

                    break;
                case Placemark placemark when placemark.Geometry == null:
                    placemark.Geometry = placemark.AddChild(ReadGeometry(child));
                    break;
                case GroundOverlay overlay when child.Name.LocalName == "Icon":
                    overlay.Icon = overlay.AddChild(ReadIcon(child));
                    break;
                case GroundOverlay overlay when child.Name.LocalName == "LatLonBox":
                    // The rotation child is not read, so Rotation stays unset, whereas SharpKml's
                    // LatLonBox also takes rotation from the file.
                    overlay.Bounds = overlay.AddChild(new LatLonBox
                    {
                        North = ChildDouble(child, "north"),
                        South = ChildDouble(child, "south"),
                        East = ChildDouble(child, "east"),
                        West = ChildDouble(child, "west")
                    });
                    break;
            }
        }

        private static Geometry ReadGeometry(XElement xml)
        {
            switch (xml.Name.LocalName)
            {
                case "Point":
                    return new Point { Id = Attribute(xml, "id"), Coordinate = ReadCoordinates(xml).FirstOrDefault() };
                case "LineString":
                    return new LineString { Id = Attribute(xml, "id"), Coordinates = ReadCoordinates(xml) };
                case "LinearRing":
                    return ReadLinearRing(xml);
                case "Polygon":
                    var polygon = new Polygon { Id = Attribute(xml, "id") };
                    foreach (var child in KmlChildren(xml))
                    {
                        var ring = KmlChildren(child).FirstOrDefault(x => x.Name.LocalName == "LinearRing");
                        if (child.Name.LocalName == "outerBoundaryIs")
                        {
                            var outer = polygon.AddChild(new OuterBoundary());
                            outer.LinearRing = outer.AddChild(ring == null ? null : ReadLinearRing(ring));
                            polygon.OuterBoundary = outer;
                        }
                        else if (child.Name.LocalName == "innerBoundaryIs")
                        {
                            var hole = polygon.AddChild(new InnerBoundary());
                            hole.LinearRing = hole.AddChild(ring == null ? null : ReadLinearRing(ring));
                            polygon.InnerBoundaryList.Add(hole);
                        }
                    }

                    return polygon;
                case "MultiGeometry":
                    var multiple = new MultipleGeometry { Id = Attribute(xml, "id") };
                    foreach (var child in KmlChildren(xml))
                    {
                        var part = ReadGeometry(child);
                        if (part != null)
                        {
                            multiple.GeometryList.Add(multiple.AddChild(part));
                        }
                    }

                    return multiple;
                default:
                    return null;
            }
        }

        private static LinearRing ReadLinearRing(XElement xml)
            => new LinearRing { Id = Attribute(xml, "id"), Coordinates = ReadCoordinates(xml) };

        /// <summary>
        /// The tuples of the coordinates child: "longitude,latitude[,altitude]", separated by white
        /// space. A tuple without two numbers is skipped.
        /// </summary>
        private static IReadOnlyList<Vector> ReadCoordinates(XElement geometry)
        {
            var vectors = new List<Vector>();
            var text = KmlChildren(geometry).FirstOrDefault(x => x.Name.LocalName == "coordinates")?.Value;
            if (text == null)
            {
                return vectors;
            }

            var tuples = SpaceAroundComma.Replace(text.Trim(), ",").Split(Whitespace, StringSplitOptions.RemoveEmptyEntries);
            foreach (var tuple in tuples)
            {
                var parts = tuple.Split(',');
                if (parts.Length >= 2 && TryParseDouble(parts[0], out var longitude) && TryParseDouble(parts[1], out var latitude))
                {
                    double? altitude = parts.Length >= 3 && TryParseDouble(parts[2], out var height) ? height : (double?)null;
                    vectors.Add(new Vector(latitude, longitude, altitude));
                }
            }

            return vectors;
        }

        private static KmlObject ReadStyleSelector(XElement xml)
        {
            switch (xml.Name.LocalName)
            {
                case "Style":
                    return ReadStyle(xml);
                case "StyleMap":
                    var map = new StyleMapCollection { Id = Attribute(xml, "id") };
                    foreach (var child in KmlChildren(xml).Where(x => x.Name.LocalName == "Pair"))
                    {
                        var styleUrl = KmlChildren(child).FirstOrDefault(x => x.Name.LocalName == "styleUrl");
                        map.Pairs.Add(map.AddChild(new Pair
                        {
                            Id = Attribute(child, "id"),
                            StyleUrl = styleUrl == null ? null : ReadUri(styleUrl)
                        }));
                    }

                    return map;
                default:
                    return null;
            }
        }

        private static Style ReadStyle(XElement xml)
        {
            var style = new Style { Id = Attribute(xml, "id") };
            foreach (var child in KmlChildren(xml))
            {
                switch (child.Name.LocalName)
                {
                    case "IconStyle":
                        // Only heading, hotSpot and Icon are read; SharpKml's parser also gives
                        // IconStyle its color, colorMode and scale.
                        var iconStyle = style.AddChild(new IconStyle { Heading = ChildDouble(child, "heading") });
                        var hotSpot = KmlChildren(child).FirstOrDefault(x => x.Name.LocalName == "hotSpot");
                        if (hotSpot != null)
                        {
                            // The xunits and yunits attributes are ignored here, unlike SharpKml,
                            // whose Hotspot keeps them as XUnits and YUnits.
                            iconStyle.Hotspot = iconStyle.AddChild(new Hotspot
                            {
                                X = ParseDouble(Attribute(hotSpot, "x")),
                                Y = ParseDouble(Attribute(hotSpot, "y"))
                            });
                        }

                        var icon = KmlChildren(child).FirstOrDefault(x => x.Name.LocalName == "Icon");
                        if (icon != null)
                        {
                            iconStyle.Icon = iconStyle.AddChild(ReadIcon(icon));
                        }

                        style.Icon = iconStyle;
                        break;
                    case "LineStyle":
                        style.Line = style.AddChild(new LineStyle
                        {
                            Color = ChildColor(child),
                            Width = ChildDouble(child, "width")
                        });
                        break;
                    case "PolyStyle":
                        // The fill child is not read, though SharpKml's PolygonStyle takes fill
                        // along with outline.
                        style.Polygon = style.AddChild(new PolygonStyle
                        {
                            Color = ChildColor(child),
                            Outline = ParseBool(ChildText(child, "outline"))
                        });
                        break;
                    case "BalloonStyle":
                        // Only the text child is kept; SharpKml also reads a BalloonStyle's
                        // bgColor, textColor and displayMode.
                        style.Balloon = style.AddChild(new BalloonStyle { Text = ChildText(child, "text") });
                        break;
                }
            }

            return style;
        }

        private static Icon ReadIcon(XElement xml)
        {
            var href = KmlChildren(xml).FirstOrDefault(x => x.Name.LocalName == "href");
            return new Icon { Href = href == null ? null : ReadUri(href) };
        }

        private static bool IsKml(XElement xml)
        {
            var ns = xml.Name.NamespaceName;
            return ns.Length == 0 || (ns.Contains("/kml/") && !ns.Contains("/ext/"));
        }

        private static IEnumerable<XElement> KmlChildren(XElement xml) => xml.Elements().Where(IsKml);

        private static string Attribute(XElement xml, string name) => xml.Attribute(name)?.Value;

        private static string ChildText(XElement xml, string localName)
            => KmlChildren(xml).FirstOrDefault(x => x.Name.LocalName == localName)?.Value.Trim();

        private static double? ChildDouble(XElement xml, string localName) => ParseDouble(ChildText(xml, localName));

        private static Color32? ChildColor(XElement xml)
            => Color32.TryParse(ChildText(xml, "color"), out var color) ? color : (Color32?)null;

        private static Uri ReadUri(XElement xml)
        {
            var text = xml.Value.Trim();
            return text.Length > 0 && Uri.TryCreate(text, UriKind.RelativeOrAbsolute, out var uri) ? uri : null;
        }

        private static double? ParseDouble(string text) => TryParseDouble(text, out var value) ? value : (double?)null;

        private static bool TryParseDouble(string text, out double value)
            => double.TryParse(text?.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out value);

        private static bool? ParseBool(string text)
        {
            switch (text)
            {
                case "1":
                case "true":
                    return true;
                case "0":
                case "false":
                    return false;
                default:
                    return null;
            }
        }
    }
}
