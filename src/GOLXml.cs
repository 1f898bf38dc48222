/*
 * Reads and writes board patterns as XML. ValidateXml checks a file against the schema kept in the
 * resources before the game loads it with OpenXmlDoc, GetBoardSize and GetLivingCells.
 * SaveBoardState writes the same gameoflife, board, pattern and cell layout that those readers
 * expect. The static validatorFlag is shared between ValidateXml and its validation callback, so
 * it is reset at the start of each call.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Drawing;
using System.Collections;
using GameOfLifeNS.Properties;

static class GOLXml {

    static bool validatorFlag;

    public static bool ValidateXml(string filename) {
        string schemaFile = Resources.Pattern8;
        XmlTextReader tr;
        XmlReader vr;

        validatorFlag = true;

        // The schema arrives as a string from the resources and is turned into a stream because
        // XmlSchema.Read takes a stream or a reader.
        byte[] byteArray = System.Text.Encoding.ASCII.GetBytes(schemaFile);
        MemoryStream stream = new MemoryStream(byteArray);

        XmlSchema schema = XmlSchema.Read(stream, null);

        tr = new XmlTextReader(filename);
        // With no resolver set on either the reader or the settings, external resources referenced
        // from the file are not fetched.
        tr.XmlResolver = null;
        XmlReaderSettings settings = new XmlReaderSettings();
        settings.XmlResolver = null;

        settings.Schemas.Add(schema);
        settings.ValidationType = ValidationType.Schema;

        settings.ValidationEventHandler += new ValidationEventHandler(ValidationCallBack);
        vr = XmlReader.Create(tr, settings);

        Console.WriteLine("Starting Validation");

        // Reading to the end drives validation over the whole file. Schema errors go to
        // ValidationCallBack, while a file that is not well-formed XML throws XmlException and
        // also fails the check.
        try {
            while (vr.Read()) ;
        } catch (XmlException exception) {
            string.Format("Error at line: {0}: {1}", exception.LineNumber, exception.Message);
            validatorFlag = false;
        } finally {
            Console.WriteLine("End of Validation");
            vr.Close();
        }

        return (validatorFlag);
    }

    static void ValidationCallBack(Object sender, ValidationEventArgs args) {
        string.Format("\r\n\tValidation error: " + args.Message);
        validatorFlag = false;
    }

    public static XmlDocument OpenXmlDoc(string filename) {
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.XmlResolver = null;
        xmlDoc.Load(filename);
        return xmlDoc;
    }

    public static Size GetBoardSize(XmlDocument xmlDoc) {
        // Takes the first board element; its width and height attributes are parsed as int and
        // become the Size.
        XmlNode attrHeight = xmlDoc.GetElementsByTagName("board")[0].Attributes.GetNamedItem("height");
        XmlNode attrWidth = xmlDoc.GetElementsByTagName("board")[0].Attributes.GetNamedItem("width");

        return new Size(int.Parse(attrWidth.Value), int.Parse(attrHeight.Value));
    }

    public static Point[] GetLivingCells(XmlDocument xmlDoc) {
        // Collects every cell element in the document, in document order, as points with x as the
        // column and y as the row.
        XmlNodeList cells = xmlDoc.GetElementsByTagName("cell");
        Point[] points = new Point[cells.Count];
        for (int i = 0; i < cells.Count; i++) {
            int x = int.Parse(cells[i].Attributes.GetNamedItem("x").Value);
            int y = int.Parse(cells[i].Attributes.GetNamedItem("y").Value);
            points[i] = new Point(x, y);
        }
        return points;
    }

    public static void CloseXmlDoc(XmlDocument xmlDoc) {
    }

    public static void SaveBoardState(Size s, ArrayList cells, string filename) {
        XmlTextWriter textWriter = new XmlTextWriter(filename, null);
        
        textWriter.WriteStartDocument();
        // The raw line breaks and tabs only indent the output, putting one cell element on each
        // line.
        textWriter.WriteRaw("\r\n");

        //gameoflife
        textWriter.WriteStartElement("gameoflife");
        textWriter.WriteRaw("\r\n\t");

        //board
        textWriter.WriteStartElement("board");
        textWriter.WriteAttributeString("height", s.Height.ToString());
        textWriter.WriteAttributeString("width", s.Width.ToString());
        textWriter.WriteEndElement();
        textWriter.WriteRaw("\r\n\t");

        //pattern
        textWriter.WriteStartElement("pattern");

        for (int i = 0; i < cells.Count; i++) {
            textWriter.WriteRaw("\r\n\t\t");
            textWriter.WriteStartElement("cell", "");
            textWriter.WriteAttributeString("y", ((Point)cells[i]).Y.ToString());
            textWriter.WriteAttributeString("x", ((Point)cells[i]).X.ToString());
            textWriter.WriteEndElement();
        }

        textWriter.WriteRaw("\r\n\t");
        textWriter.WriteEndElement();

        textWriter.WriteRaw("\r\n");
        textWriter.WriteEndElement();

        textWriter.WriteRaw("\r\n");
        textWriter.WriteEndDocument();

        textWriter.Close();
    }
}
