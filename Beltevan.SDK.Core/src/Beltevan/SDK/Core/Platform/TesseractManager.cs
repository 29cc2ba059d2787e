using System;
using System.Xml;
using System.Globalization;

namespace Beltevan.SDK.Core.Platform
{
    /// <summary>
    /// Reads values from hOCR output: pages are xhtml div elements with class ocr_page, words are
    /// spans with class ocrx_word whose title carries the bounding box.
    /// </summary>
    public class TesseractManager
    {

        /// <summary>
        /// Elabora regola di catturazione da immagine
        /// /Pagina ( se 0 vengono prese le info della ultima pagina), larghezza immagine di riferimento, altezza immagine di riferimento, x,y,w,h, testo (o * alla fine se è un inizio), altezza minima della parola, NOSPACE (rimuove gli spazi)
        /// </summary>
        public static string GetValuebyRule(XmlDocument theXmlDocument, string theRule)
        {
            XmlNamespaceManager lnamespaceManager = new XmlNamespaceManager(theXmlDocument.NameTable);
            lnamespaceManager.AddNamespace("xhtml", "http://www.w3.org/1999/xhtml");
            // A rule needs at least seven comma-separated fields; with fewer, or no rule, the
            // result is null rather than an empty string.
            if (theRule == null || theRule.Split(',').Length < 7) { return null; };
            int page = -1;
            int imageWidth = -1;
            int imageHeight = -1;
            int x = -1;
            int y = -1;
            int w = -1;
            int h = -1;
            string text = null;
            int width = -1;
            bool nospace = false;
            string rVal = "";
            // If any of the first seven fields is not an integer, nothing is read and the empty
            // string is returned.
            if (int.TryParse(theRule.Split(',')[0], out page) && int.TryParse(theRule.Split(',')[1], out imageWidth) && int.TryParse(theRule.Split(',')[2], out imageHeight) && int.TryParse(theRule.Split(',')[3], out x) && int.TryParse(theRule.Split(',')[4], out y) && int.TryParse(theRule.Split(',')[5], out w) && int.TryParse(theRule.Split(',')[6], out h))
            {
                if (theRule.Split(',').Length >= 8) { text = theRule.Split(',')[7]; }
                // The ninth field is a minimum word height in reference units; if it is missing or
                // unparsable it stays -1 and the height filter is off.
                if (theRule.Split(',').Length >= 9) { int.TryParse(theRule.Split(',')[8], out width); }
                if (theRule.Split(',').Length >= 10) { nospace = theRule.Split(',')[9] == "NOSPACE"; }
                XmlNode lNode = null;
                // Page 0 selects the last ocr_page in the document; any other value matches the
                // div whose id is page_N.
                if (page == 0)
                {
                    //Hanno chiesto di recuperare l'ultima pagina con dati
                    XmlNodeList pages = theXmlDocument.SelectNodes("//xhtml:div[@class='ocr_page']", lnamespaceManager);
                    if (pages.Count > 0)
                    {
                        lNode = pages[pages.Count - 1];
                    }
                }
                else
                {
                    lNode = theXmlDocument.SelectSingleNode("//xhtml:div[@class='ocr_page' and @id='page_" + page.ToString() + "']", lnamespaceManager);
                }
                if (lNode != null)
                {
                    //La ricerca per testo deve restringere la ricerca all'area di interesse, ci sono dei testi riportati più volte (es. variazioni movimenti simula e commercialista riportano numeri ordinii di righe)
                    //i nodi poi sono mapppati per area, nel caso errato della ricerca per testo non viene ritornato alcun valore 

                    //Questo è il rapporto in scala dell'immagine rispetto alle dimensioni di riferimento
                    string diminfo = lNode.Attributes["title"].Value;
                    // The page title is split on ';' and the second part is expected to hold "bbox
                    // x1 y1 x2 y2", so tokens 3 and 4 are the real image width and height.
                    int iwidth = Convert.ToInt32(diminfo.Split(';')[1].Trim().Split(' ')[3]);
                    int iheigth = Convert.ToInt32(diminfo.Split(';')[1].Trim().Split(' ')[4]);
                    // Both ratios map real pixels to the rule's reference size. A 2480-pixel page
                    // against a 1240 reference gives a ratio of 2.0, so real coordinates are
                    // halved.
                    double widthratio = (double)iwidth / imageWidth;
                    double heigthratio = (double)iheigth / imageHeight;

                    //Recupero punto iniziale di riferimento se la ricerca è anche per testo
                    int sx = 0;
                    int sy = 0;
                    string xpath;
                    // An anchor word moves the origin of the area to the anchor's top-left corner,
                    // so x and y become offsets from that word.
                    if (text != null)
                    {
                        string conditions = "";
                        // A trailing '*' makes the anchor a prefix match. The text is placed
                        // inside the query as an XPath literal.
                        if (text.EndsWith("*"))
                        {
                            conditions = "//xhtml:span[@class='ocrx_word' and starts-with(., " + XPathLiteral(text.Replace("*", "")) + ")]";
                        }
                        else
                        {
                            conditions = "//xhtml:span[@class='ocrx_word' and (text()=" + XPathLiteral(text) + ")]";
                        }
                        // The query is made relative to this page, so only its words are
                        // searched. Only the first match in document order is used.
                        XmlNodeList refNodes = lNode.SelectNodes("." + conditions, lnamespaceManager);
                        string refdiminfo = null;
                        foreach (XmlNode node in refNodes)
                        {
                            refdiminfo = node.Attributes["title"].Value;
                            break;
                        }
                        if (refdiminfo != null)
                        {
                            sx = Convert.ToInt32(refdiminfo.Split(' ')[1]);
                            sy = Convert.ToInt32(refdiminfo.Split(' ')[2]);
                            sx = (int)(sx / widthratio);
                            sy = (int)(sy / heigthratio);
                        }
                        else
                        {
                            //Non ho trovato il testo di riferimento, restituisco stringa vuota
                            return "";
                        }

                    }

                    // This path reaches only words nested as page/div/p/span/span, so words at
                    // other depths are never collected.
                    xpath = "//xhtml:div[@class='ocr_page' and @id='" + lNode.Attributes["id"].Value + "']/xhtml:div/xhtml:p/xhtml:span/xhtml:span[@class='ocrx_word']";
                    foreach (XmlNode node in theXmlDocument.SelectNodes(xpath, lnamespaceManager))
                    {
                        string wordinfo = node.Attributes["title"].Value;
                        wordinfo = wordinfo.Split(';')[0];
                        int rx1 = Convert.ToInt32(wordinfo.Split(' ')[1]);
                        int ry1 = Convert.ToInt32(wordinfo.Split(' ')[2]);
                        int rx2 = Convert.ToInt32(wordinfo.Split(' ')[3]);
                        int ry2 = Convert.ToInt32(wordinfo.Split(' ')[4]);

                        //Scaliamo dimensioni
                        rx1 = (int)(rx1 / widthratio);
                        ry1 = (int)(ry1 / heigthratio);
                        rx2 = (int)(rx2 / widthratio);
                        ry2 = (int)(ry2 / heigthratio);

                        //Se specificata una misura minima escludiamo le parole la cui altezza è inferiore a tale misura
                        bool excludeByWidthHeight = false;
                        // The minimum height is compared with the already scaled ry1 and ry2.
                        // With a threshold of 20, words under 20 scaled units are dropped.
                        if (width > 0 && ry2 - ry1 < width) { excludeByWidthHeight = true; }

                        //Verifichiamo che rx1 sia > x e rx2 < x+w e rx1 sia > y < y+h (la parola è contenuta entro l'area specificata)
                        if (!excludeByWidthHeight && rx1 - sx >= x && ry1 - sy >= y && rx2 - sx <= x + w && ry2 - sy <= y + h)
                        {
                            // Words are joined in document order with single spaces.
                            rVal = rVal + node.InnerText + " ";
                        }
                    }
                    rVal = rVal.Trim();
                    if (nospace)
                    {
                        rVal = rVal.Replace(" ", "");
                    }
                }
            }

            return rVal;
        }

        /// <summary>
        /// Prova a parsare una data nei formati correnti, tentando di correggere anche simboli accostati alle cifre
        /// </summary>
        public static bool TryParseDate(string theValue, out DateTime theDate)
        {
            // OCR often reads '/' as '1', '[' or ']'. For a 10-character value, a '1' at position
            // 2 or 5 becomes '/', so "12102/2023" turns into "12/02/2023".
            string rVal = theValue.Replace(" ", "");
            rVal = rVal.Replace("[", "/");
            rVal = rVal.Replace("]", "/");
            rVal = rVal.Length == 10 && rVal.Substring(2, 1) == "1" ? rVal.Substring(0, 2) + "/" + rVal.Substring(3) : rVal;
            rVal = rVal.Length == 10 && rVal.Substring(5, 1) == "1" ? rVal.Substring(0, 5) + "/" + rVal.Substring(6) : rVal;
            // Parsing uses Italian culture, so dates are read day first.
            return DateTime.TryParse(rVal, CultureInfo.CreateSpecificCulture("it-IT"), DateTimeStyles.None, out theDate);
        }



        /// <summary>
        /// Prova a parsare una valuta nei formati correnti, tentando di correggere anche simboli accostati alle cifre
        /// </summary>
        public static bool TryParseCurrency(string theValue, out decimal thedecimal)
        {
            // Spaces, the word "euro", every 'E'/'e' and the euro symbol are removed before
            // parsing. Italian culture uses '.'
            // for thousands and ',' for decimals, and a sign is not allowed.
            return decimal.TryParse(theValue.Replace(" ", "").Replace("euro","").Replace("Euro", "").Replace("EURO","").Replace("E","").Replace("e","" ).Replace("€",""), NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands, CultureInfo.CreateSpecificCulture("it-IT"), out thedecimal);
        }

        private static string XPathLiteral(string theValue)
        {
            if (!theValue.Contains("'")) { return "'" + theValue + "'"; }
            if (!theValue.Contains("\"")) { return "\"" + theValue + "\""; }
            return "concat('" + theValue.Replace("'", "', \"'\", '") + "')";
        }





    }
}
