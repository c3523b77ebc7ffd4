/*
 * Compares two XML documents and reports what changed, in two styles. CreateDifferenceXml loads
 * both inputs into DataSets and walks their tables and columns in step. It writes one XML document
 * whose tables hold, in a single row, the new value of each changed or added column and an empty
 * string for each removed one, and it leaves out tables that have no differences. The file and
 * string overloads only wrap their inputs as a TextReader and TextWriter for the core overload,
 * which does the work and closes the output. CreateDifferenceXmlEx and CreateDifferenceXmlEx2
 * instead compare the direct children of each root element and return a list of small XML strings,
 * each built by DifferenceXml around one node: Ex follows document order and pairs nodes by name,
 * while Ex2 ignores order and matches nodes by identical content.
 */
using System;
using System.Data;
using System.IO;
using System.Resources;
using System.Text;
using System.Xml;

namespace Solbetec.Xml
{
    /// <summary>
    /// Has only static methods and no fields, so all working state is local to each call.
    /// </summary>
    public class XmlFormatting
    {
        /// <summary>
        /// Reads both files as UTF-8 and writes the result to differenceXmlFile, replacing any
        /// earlier content.
        /// </summary>
        public static void CreateDifferenceXml( string oldXmlFile, string newXmlFile, string differenceXmlFile, string rootName )
        {
            StreamReader oldFile = new StreamReader( oldXmlFile, Encoding.UTF8 );
            StreamReader newFile = new StreamReader( newXmlFile, Encoding.UTF8 );
            // Removes any earlier result; the writer below also opens with append set to false, so
            // the file starts empty either way.
            if ( System.IO.File.Exists( differenceXmlFile ) ) System.IO.File.Delete( differenceXmlFile );
            StreamWriter diffFile = new StreamWriter( differenceXmlFile, false, Encoding.UTF8 );
            // The core overload closes diffFile through its XmlTextWriter, so only the two readers
            // are closed here.
            CreateDifferenceXml( oldFile, newFile, diffFile, rootName );
            oldFile.Close();
            newFile.Close();
        } //end sub

        /// <summary>
        /// In-memory form of the same comparison, with the result handed back as a string.
        /// </summary>
        public static void CreateDifferenceXml( string oldXml, string newXml, out string differenceXml, string rootName )
        {
            differenceXml = string.Empty;
            StringReader oldFile = new StringReader( oldXml );
            StringReader newFile = new StringReader( newXml );
            StringWriter diffFile = new StringWriter();
            CreateDifferenceXml( oldFile, newFile, diffFile, rootName );
            // StringWriter keeps its text after the XmlTextWriter has closed it, so ToString still
            // returns the whole result.
            differenceXml = diffFile.ToString();
        } //end sub

        /// <summary>
        /// Core comparison. ReadXml infers a schema from each input, turning element types into
        /// tables and their simple child values into columns. Only row 0 of each table is read, so
        /// each element type is compared by its first occurrence.
        /// </summary>
        public static void CreateDifferenceXml( TextReader oldXml, TextReader newXml, TextWriter differenceXml, string rootName )
        {
            DataSet oldXmlDS = new DataSet( rootName );
            DataSet newXmlDS = new DataSet( rootName );
            // Each result table gets one row, and columns added by name are string columns, so
            // every cell holds text.
            DataSet differenceXmlDS = new DataSet( rootName );

            oldXmlDS.ReadXml( oldXml );
            newXmlDS.ReadXml( newXml );

            // col1, col2 and col3 index columns in the old, new and result tables, and tb1, tb2
            // and tb3 do the same for tables; tb3 always equals the number of result tables kept
            // so far.
            int col1 = 0, col2 = 0, col3 = 0;
            int tb1 = 0, tb2 = 0, tb3 = 0;

            DataRow dr;
            int tIndex, cIndex, col4, end;

            // Every pass moves tb1, tb2 or both forward, so the loop ends once both table lists
            // are used up.
            while ( tb1 < oldXmlDS.Tables.Count || tb2 < newXmlDS.Tables.Count )
            {
                // Old input used up: every remaining new table is reported as added, with all its
                // columns carrying their new values.
                if ( tb1 == oldXmlDS.Tables.Count )
                {
                    for ( tIndex = tb2; tIndex < newXmlDS.Tables.Count; tIndex++ )
                    {
                        differenceXmlDS.Tables.Add( newXmlDS.Tables[tIndex].ToString() );
                        differenceXmlDS.Tables[tb3].Columns.Clear();
                        // The single row is added before any column exists, and each later
                        // Columns.Add extends it, so a cell can be set by index right after its
                        // column is added.
                        dr = differenceXmlDS.Tables[tb3].NewRow();
                        differenceXmlDS.Tables[tb3].Rows.Add( dr );

                        for ( cIndex = 0; cIndex < newXmlDS.Tables[tIndex].Columns.Count; cIndex++ )
                        {
                            differenceXmlDS.Tables[tb3].Columns.Add( newXmlDS.Tables[tIndex].Columns[cIndex].ToString() );
                            differenceXmlDS.Tables[tb3].Rows[0][cIndex] = newXmlDS.Tables[tIndex].Rows[0][cIndex].ToString();
                        }
                        // tb2 moves with tIndex, so the outer loop sees the new input as used up
                        // once this loop ends.
                        tb3++;
                        tb2++;
                    }
                } //tb1==tables.count
                else if ( tb2 == newXmlDS.Tables.Count )
                {
                    // New input used up: every remaining old table is reported as removed, keeping
                    // its column names but with every value an empty string.
                    for ( tIndex = tb1; tIndex < oldXmlDS.Tables.Count; tIndex++ )
                    {
                        differenceXmlDS.Tables.Add( oldXmlDS.Tables[tIndex].ToString() );
                        differenceXmlDS.Tables[tb3].Columns.Clear();
                        dr = differenceXmlDS.Tables[tb3].NewRow();
                        differenceXmlDS.Tables[tb3].Rows.Add( dr );

                        for ( cIndex = 0; cIndex < oldXmlDS.Tables[tIndex].Columns.Count; cIndex++ )
                        {
                            differenceXmlDS.Tables[tb3].Columns.Add( oldXmlDS.Tables[tIndex].Columns[cIndex].ToString() );
                            // An empty string marks a removed column. An added or changed column
                            // carries its new text, which can itself be empty and then looks the
                            // same.
                            differenceXmlDS.Tables[tb3].Rows[0][cIndex] = "";
                        }
                        tb3++;
                        // tb1 moves with tIndex, so the outer loop ends once both inputs are used
                        // up.
                        tb1++;
                    }
                } //tb2==tables.count
                else
                {
                    // Same table name at both cursors, so its columns are merged in step. Example:
                    // old A=1, B=2, C=3 against new A=1, C=4, D=5 gives B empty (removed), C=4
                    // (changed) and D=5 (added); A is unchanged and left out.
                    if ( oldXmlDS.Tables[tb1].ToString() == newXmlDS.Tables[tb2].ToString() )
                    {
                        differenceXmlDS.Tables.Add( newXmlDS.Tables[tb2].ToString() );
                        differenceXmlDS.Tables[tb3].Columns.Clear();
                        dr = differenceXmlDS.Tables[tb3].NewRow();
                        differenceXmlDS.Tables[tb3].Rows.Add( dr );
                        // The column cursors start again for each pair of matched tables.
                        col1 = 0;
                        col2 = 0;
                        col3 = 0;
                        while ( col1 < oldXmlDS.Tables[tb1].Columns.Count || col2 < newXmlDS.Tables[tb2].Columns.Count )
                        {
                            // Old columns used up: the remaining new columns are added with their
                            // values.
                            if ( col1 == oldXmlDS.Tables[tb1].Columns.Count )
                            {
                                for ( col4 = col2; col4 < newXmlDS.Tables[tb2].Columns.Count; col4++ )
                                {
                                    differenceXmlDS.Tables[tb3].Columns.Add( newXmlDS.Tables[tb2].Columns[col4].ToString() );
                                    // col3 points at the result column just added, so the cell is
                                    // set at that same position.
                                    differenceXmlDS.Tables[tb3].Rows[0][col3] = newXmlDS.Tables[tb2].Rows[0][col4].ToString();
                                    col2++;
                                    col3++;
                                }
                            } // col1==columns.count
                            else if ( col2 == newXmlDS.Tables[tb2].Columns.Count )
                            {
                                // New columns used up: the remaining old columns are reported with
                                // empty values.
                                for ( col4 = col1; col4 < oldXmlDS.Tables[tb1].Columns.Count; col4++ )
                                {
                                    differenceXmlDS.Tables[tb3].Columns.Add( oldXmlDS.Tables[tb1].Columns[col4].ToString() );
                                    differenceXmlDS.Tables[tb3].Rows[0][col3] = "";
                                    col1++;
                                    col3++;
                                }
                            } // col2==columns.count
                            else
                            {
                                if ( oldXmlDS.Tables[tb1].Columns[col1].ToString() == newXmlDS.Tables[tb2].Columns[col2].ToString() )
                                {
                                    // Cells are compared as strings; a DBNull cell reads as an
                                    // empty string, so null and empty count as equal.
                                    if ( oldXmlDS.Tables[tb1].Rows[0][col1].ToString() != newXmlDS.Tables[tb2].Rows[0][col2].ToString() )
                                    {
                                        differenceXmlDS.Tables[tb3].Columns.Add( newXmlDS.Tables[tb2].Columns[col2].ToString() );
                                        differenceXmlDS.Tables[tb3].Rows[0][col3] = newXmlDS.Tables[tb2].Rows[0][col2].ToString();
                                        col3++;
                                    } //values not like
                                    col1++;
                                    col2++;
                                } // names like
                                else //if names are not like
                                {
                                    // Names differ, so the old columns are searched forward for
                                    // the current new column, and any passed over that are not
                                    // later in the new table are reported as removed. Example: old
                                    // A, B, C against new C reports A and B empty, then compares C.
                                    end = FindColumn( oldXmlDS, newXmlDS.Tables[tb2].Columns[col2].ToString(), tb1, col1 );
                                    if ( end >= 0 ) //column found
                                    {
                                        for ( col4 = col1; col4 < end; col4++ )
                                        {
                                            if ( FindColumn( newXmlDS, oldXmlDS.Tables[tb1].Columns[col1].ToString(), tb2, col2 + 1 ) >= 0 )
                                            {
                                                col1++;
                                                continue;
                                            }
                                            differenceXmlDS.Tables[tb3].Columns.Add( oldXmlDS.Tables[tb1].Columns[col1].ToString() );
                                            differenceXmlDS.Tables[tb3].Rows[0][col3] = "";
                                            col1++;
                                            col3++;
                                        } // for
                                        // The loop has moved col1 to end, the old column that
                                        // FindColumn matched, so only the two values are left to
                                        // compare.
                                        if ( oldXmlDS.Tables[tb1].Columns[col1].ToString() == newXmlDS.Tables[tb2].Columns[col2].ToString() )
                                        {
                                            if ( oldXmlDS.Tables[tb1].Rows[0][col1].ToString() == newXmlDS.Tables[tb2].Rows[0][col2].ToString() )
                                            {
                                                col1++;
                                                col2++;
                                            }
                                            else
                                            {
                                                differenceXmlDS.Tables[tb3].Columns.Add( newXmlDS.Tables[tb2].Columns[col2].ToString() );
                                                differenceXmlDS.Tables[tb3].Rows[0][col3] = newXmlDS.Tables[tb2].Rows[0][col2].ToString();
                                                col1++;
                                                col2++;
                                                col3++;
                                            }
                                        } // same column
                                    } // end if columns found
                                    else
                                    {
                                        // The new column has no match at or after col1 in the old
                                        // table, so it is reported as added with its value.
                                        differenceXmlDS.Tables[tb3].Columns.Add( newXmlDS.Tables[tb2].Columns[col2].ToString() );
                                        differenceXmlDS.Tables[tb3].Rows[0][col3] = newXmlDS.Tables[tb2].Rows[0][col2].ToString();
                                        col2++;
                                        col3++;
                                    }
                                } //col1==col2
                            } //col2==columns.count
                        } // while
                        // Both inputs move to their next table. A merge that produced no columns
                        // found no differences, so that result table is dropped and tb3 stays
                        // where it is.
                        tb1++;
                        tb2++;
                        if ( differenceXmlDS.Tables[tb3].Columns.Count == 0 )
                            differenceXmlDS.Tables.RemoveAt( tb3 );
                        else
                            tb3++;
                    } //table names like
                    else //if table names are not like
                    {
                        // The table names differ, so the old input is searched ahead for the
                        // current new table's name.
                        end = FindTable( oldXmlDS, newXmlDS.Tables[tb2].ToString(), tb1 );
                        if ( end >= 0 ) //table found
                        {
                            // Old tables passed over that are not later in the new input are
                            // reported as removed. tb1 moves with
                            // tIndex, so Tables[tb1] is the same table as Tables[tIndex] here.
                            for ( tIndex = tb1; tIndex < end; tIndex++ )
                            {
                                if ( FindTable( newXmlDS, oldXmlDS.Tables[tIndex].ToString(), tb2 + 1 ) >= 0 )
                                {
                                    tb1++;
                                    continue;
                                }
                                differenceXmlDS.Tables.Add( oldXmlDS.Tables[tIndex].ToString() );
                                differenceXmlDS.Tables[tb3].Columns.Clear();
                                dr = differenceXmlDS.Tables[tb3].NewRow();
                                differenceXmlDS.Tables[tb3].Rows.Add( dr );

                                for ( cIndex = 0; cIndex < oldXmlDS.Tables[tIndex].Columns.Count; cIndex++ )
                                {
                                    differenceXmlDS.Tables[tb3].Columns.Add( oldXmlDS.Tables[tb1].Columns[cIndex].ToString() );
                                    differenceXmlDS.Tables[tb3].Rows[0][cIndex] = "";
                                }
                                tb3++;
                                tb1++;
                            }
                            // The loop left tb1 at end, the old table with the same name as new
                            // table tb2, so this pair is merged just as in the same-name branch.
                            differenceXmlDS.Tables.Add( oldXmlDS.Tables[tb1].ToString() );
                            differenceXmlDS.Tables[tb3].Columns.Clear();
                            dr = differenceXmlDS.Tables[tb3].NewRow();
                            differenceXmlDS.Tables[tb3].Rows.Add( dr );
                            col1 = 0;
                            col2 = 0;
                            col3 = 0;
                            while ( col1 < oldXmlDS.Tables[tb1].Columns.Count || col2 < newXmlDS.Tables[tb2].Columns.Count )
                            {
                                if ( col1 == oldXmlDS.Tables[tb1].Columns.Count )
                                {
                                    for ( col4 = col2; col4 < newXmlDS.Tables[tb2].Columns.Count; col4++ )
                                    {
                                        differenceXmlDS.Tables[tb3].Columns.Add( newXmlDS.Tables[tb2].Columns[col4].ToString() );
                                        differenceXmlDS.Tables[tb3].Rows[0][col3] = newXmlDS.Tables[tb2].Rows[0][col4].ToString();
                                        col2++;
                                        col3++;
                                    }
                                } // col1==columns.count
                                else if ( col2 == newXmlDS.Tables[tb2].Columns.Count )
                                {
                                    for ( col4 = col1; col4 < oldXmlDS.Tables[tb1].Columns.Count; col4++ )
                                    {
                                        differenceXmlDS.Tables[tb3].Columns.Add( oldXmlDS.Tables[tb1].Columns[col4].ToString() );
                                        differenceXmlDS.Tables[tb3].Rows[0][col3] = "";
                                        col1++;
                                        col3++;
                                    }
                                } // col2==columns.count
                                else
                                {
                                    if ( oldXmlDS.Tables[tb1].Columns[col1].ToString() == newXmlDS.Tables[tb2].Columns[col2].ToString() )
                                    {
                                        if ( oldXmlDS.Tables[tb1].Rows[0][col1].ToString() != newXmlDS.Tables[tb2].Rows[0][col2].ToString() )
                                        {
                                            differenceXmlDS.Tables[tb3].Columns.Add( newXmlDS.Tables[tb2].Columns[col2].ToString() );
                                            differenceXmlDS.Tables[tb3].Rows[0][col3] = newXmlDS.Tables[tb2].Rows[0][col2].ToString();
                                            col3++;
                                        } //values not like
                                        col1++;
                                        col2++;
                                    } // names like
                                    else //if names are not like
                                    {
                                        // The column search ahead works the same way as in the
                                        // same-name branch.
                                        end = FindColumn( oldXmlDS, newXmlDS.Tables[tb2].Columns[col2].ToString(), tb1, col1 );
                                        if ( end >= 0 ) //column found
                                        {
                                            for ( col4 = col1; col4 < end; col4++ )
                                            {
                                                if ( FindColumn( newXmlDS, oldXmlDS.Tables[tb1].Columns[col1].ToString(), tb2, col2 + 1 ) >= 0 )
                                                {
                                                    col1++;
                                                    continue;
                                                }
                                                differenceXmlDS.Tables[tb3].Columns.Add( oldXmlDS.Tables[tb1].Columns[col1].ToString() );
                                                differenceXmlDS.Tables[tb3].Rows[0][col3] = "";
                                                col1++;
                                                col3++;
                                            } // for
                                            if ( oldXmlDS.Tables[tb1].Columns[col1].ToString() == newXmlDS.Tables[tb2].Columns[col2].ToString() )
                                            {
                                                if ( oldXmlDS.Tables[tb1].Rows[0][col1].ToString() == newXmlDS.Tables[tb2].Rows[0][col2].ToString() )
                                                {
                                                    col1++;
                                                    col2++;
                                                }
                                                else
                                                {
                                                    differenceXmlDS.Tables[tb3].Columns.Add( newXmlDS.Tables[tb2].Columns[col2].ToString() );
                                                    differenceXmlDS.Tables[tb3].Rows[0][col3] = newXmlDS.Tables[tb2].Rows[0][col2].ToString();
                                                    col1++;
                                                    col2++;
                                                    col3++;
                                                }
                                            } // same column
                                        } // end if columns found
                                        else
                                        {
                                            differenceXmlDS.Tables[tb3].Columns.Add( newXmlDS.Tables[tb2].Columns[col2].ToString() );
                                            differenceXmlDS.Tables[tb3].Rows[0][col3] = newXmlDS.Tables[tb2].Rows[0][col2].ToString();
                                            col2++;
                                            col3++;
                                        }
                                    } //col1==col2
                                } //col2==columns.count
                            } // while
                            // As above, a merge with no columns is dropped, and tb3 moves only for
                            // a table that is kept.
                            tb1++;
                            tb2++;
                            if ( differenceXmlDS.Tables[tb3].Columns.Count == 0 )
                                differenceXmlDS.Tables.RemoveAt( tb3 );
                            else
                                tb3++;
                            //tables are not like

                        } //table found
                        else //table not found
                        {
                            // The new table has no match at or after tb1 in the old input, so it
                            // is reported as added with all its values.
                            differenceXmlDS.Tables.Add( newXmlDS.Tables[tb2].ToString() );
                            differenceXmlDS.Tables[tb3].Columns.Clear();
                            dr = differenceXmlDS.Tables[tb3].NewRow();
                            differenceXmlDS.Tables[tb3].Rows.Add( dr );

                            for ( cIndex = 0; cIndex < newXmlDS.Tables[tb2].Columns.Count; cIndex++ )
                            {
                                differenceXmlDS.Tables[tb3].Columns.Add( newXmlDS.Tables[tb2].Columns[cIndex].ToString() );
                                differenceXmlDS.Tables[tb3].Rows[0][cIndex] = newXmlDS.Tables[tb2].Rows[0][cIndex].ToString();
                            } //for columnds
                            tb3++;
                            tb2++;
                        } //end if table not found
                    } // table is not found
                } // tb2==tables.count
            } //while

            // GetXml returns the result data without an XML declaration; the data is reloaded so
            // that the root's inner content can be wrapped again below.
            XmlDocument finalDoc = new XmlDocument();
            finalDoc.LoadXml( differenceXmlDS.GetXml() );
            XmlTextWriter xw = new XmlTextWriter( differenceXml );
            XmlDeclaration xmldecl;
            // The declaration always states utf-8, whatever the encoding of differenceXml.
            xmldecl = finalDoc.CreateXmlDeclaration( "1.0", "utf-8", null );
            xmldecl.WriteTo( xw );
            xw.WriteStartElement( rootName );
            // WriteRaw copies the children as they are, without escaping; they are already
            // well-formed, since they come from the reloaded document.
            xw.WriteRaw( finalDoc.DocumentElement.InnerXml );
            xw.WriteEndElement();
            // Closing the XmlTextWriter also closes differenceXml, which both wrapper overloads
            // rely on.
            xw.Close();
        } //end sub

        /// <summary>
        /// finds column in dataset. 
        /// column name is unique
        /// column may be moved to a different place
        /// searching begins at index nStart
        /// searching ends when column is found or index is at the end
        /// </summary>
        private static int FindColumn( DataSet ds, string sColumnName, int nTable, int nStart )
        {
            // nTable must be a valid table index in ds. An nStart at or past the column count
            // returns -1 at once, as can happen with col2 + 1.
            for ( int colIndex = nStart; colIndex < ds.Tables[nTable].Columns.Count; colIndex++ )
            {
                if ( ds.Tables[nTable].Columns[colIndex].ToString() == sColumnName )
                    return colIndex;
            }
            // The merge treats -1 as an added column when it searches the old table, and as a
            // removed one when it searches the new table.
            return -1;
        } //end sub

        /// <summary>
        /// Searches the table names forward from nStart and returns -1 when none matches, including
        /// when nStart is at or past the table count, as tb2 + 1 can be.
        /// </summary>
        private static int FindTable( DataSet ds, string sTableName, int nStart )
        {
            for ( int tableIndex = nStart; tableIndex < ds.Tables.Count; tableIndex++ )
            {
                if ( ds.Tables[tableIndex].ToString() == sTableName )
                    return tableIndex;
            }
            return -1;
        } //end sub

        /// <summary>
        /// Compares the direct children of both root elements in document order. Each entry in
        /// differenceXmls is a complete document wrapping one node, and a changed node gives two
        /// entries, the old version first and then the new one.
        /// </summary>
        public static void CreateDifferenceXmlEx( string oldXml, string newXml, out System.Collections.Generic.List<string> differenceXmls, string rootName )
        {
            differenceXmls = new System.Collections.Generic.List<string>();

            // Both inputs must be well-formed XML; LoadXml throws otherwise.
            XmlDataDocument oldXmlDD = new XmlDataDocument();
            oldXmlDD.LoadXml( oldXml );

            XmlDataDocument newXmlDD = new XmlDataDocument();
            newXmlDD.LoadXml( newXml );

            // A scratch list for DifferenceXml, cleared after each use so that every entry wraps
            // exactly one node.
            System.Collections.Generic.List<XmlNode> nodes = new System.Collections.Generic.List<XmlNode>();

            int oldInx = 0, newInx = 0;

            // Every pass moves oldInx, newInx or both forward.
            while ( oldInx < oldXmlDD.DocumentElement.ChildNodes.Count || newInx < newXmlDD.DocumentElement.ChildNodes.Count )
            {
                if ( oldInx == oldXmlDD.DocumentElement.ChildNodes.Count )
                {
                    // Old children used up: each remaining new child becomes its own entry; newInx
                    // moves with i, so ChildNodes[newInx] is child i.
                    for ( int i = newInx; i < newXmlDD.DocumentElement.ChildNodes.Count; i++ )
                    {
                        nodes.Add( newXmlDD.DocumentElement.ChildNodes[newInx] );
                        differenceXmls.Add( DifferenceXml( nodes, rootName ) );
                        nodes.Clear();
                        newInx++;
                    }
                } //oldInx==oldXml.ChildNodes.Count
                else if ( newInx == newXmlDD.DocumentElement.ChildNodes.Count )
                {
                    // New children used up: each remaining old child becomes its own entry.
                    for ( int i = oldInx; i < oldXmlDD.DocumentElement.ChildNodes.Count; i++ )
                    {
                        nodes.Add( oldXmlDD.DocumentElement.ChildNodes[oldInx] );
                        differenceXmls.Add( DifferenceXml( nodes, rootName ) );
                        nodes.Clear();
                        oldInx++;
                    }
                } //newInx==newXml.ChildNodes.Count
                else
                {
                    // Children with the same name are compared by InnerXml, so attributes on the
                    // child element itself are not compared.
                    if ( oldXmlDD.DocumentElement.ChildNodes[oldInx].Name.ToString() == newXmlDD.DocumentElement.ChildNodes[newInx].Name.ToString() )
                    {
                        if ( oldXmlDD.DocumentElement.ChildNodes[oldInx].InnerXml != newXmlDD.DocumentElement.ChildNodes[newInx].InnerXml )
                        {
                            // A changed node: its old version is added first, then its new
                            // version.
                            nodes.Add( oldXmlDD.DocumentElement.ChildNodes[oldInx] );
                            differenceXmls.Add( DifferenceXml( nodes, rootName ) );
                            nodes.Clear();
                            nodes.Add( newXmlDD.DocumentElement.ChildNodes[newInx] );
                            differenceXmls.Add( DifferenceXml( nodes, rootName ) );
                            nodes.Clear();
                        } //values not like
                        oldInx++;
                        newInx++;
                    } // names like
                    else //if names are not like
                    {
                        // The names differ, so the old children are searched ahead for the current
                        // new child's name.
                        int end = FindNode( oldXmlDD, newXmlDD.DocumentElement.ChildNodes[newInx].Name.ToString(), oldInx );
                        if ( end >= 0 ) //node found
                        {
                            // Each old child passed over becomes its own entry; unlike the DataSet
                            // comparison, there is no check for it appearing later in the new
                            // document.
                            for ( int i = oldInx; i < end; i++ )
                            {
                                nodes.Add( oldXmlDD.DocumentElement.ChildNodes[i] );
                                differenceXmls.Add( DifferenceXml( nodes, rootName ) );
                                nodes.Clear();
                                oldInx++;
                            } // for
                            // oldInx now equals end, the old child with the same name, so the pair
                            // is compared as in the same-name case.
                            if ( oldXmlDD.DocumentElement.ChildNodes[oldInx].InnerXml != newXmlDD.DocumentElement.ChildNodes[newInx].InnerXml )
                            {
                                nodes.Add( oldXmlDD.DocumentElement.ChildNodes[oldInx] );
                                differenceXmls.Add( DifferenceXml( nodes, rootName ) );
                                nodes.Clear();
                                nodes.Add( newXmlDD.DocumentElement.ChildNodes[newInx] );
                                differenceXmls.Add( DifferenceXml( nodes, rootName ) );
                                nodes.Clear();
                            } // same node
                            oldInx++;
                            newInx++;
                        } // end if node found
                        else //not found
                        {
                            // The new child has no same-named old child at or after oldInx, so it
                            // is added on its own.
                            nodes.Add( newXmlDD.DocumentElement.ChildNodes[newInx] );
                            differenceXmls.Add( DifferenceXml( nodes, rootName ) );
                            nodes.Clear();
                            newInx++;
                        }
                    } //names are not like
                } //newInx==newXml.ChildNodes.Count
            } // while

            if ( nodes.Count > 0 )
            {
                differenceXmls.Add( DifferenceXml( nodes, rootName ) );
                nodes.Clear();
            }
        } //EOF CreateDifferenceXmlEx

        /// <summary>
        /// Compares regardless of order: an old child counts as unchanged when some new child has
        /// the same name and identical InnerXml, and the same test is run from the new side. All
        /// old-only nodes come first, then all new-only nodes, one entry each, so a changed node
        /// appears once in each part. The work grows with the product of the two child counts.
        /// </summary>
        public static void CreateDifferenceXmlEx2( string oldXml, string newXml, out System.Collections.Generic.List<string> differenceXmls, string rootName )
        {
            differenceXmls = new System.Collections.Generic.List<string>();

            XmlDataDocument oldXmlDD = new XmlDataDocument();
            oldXmlDD.LoadXml( oldXml );

            XmlDataDocument newXmlDD = new XmlDataDocument();
            newXmlDD.LoadXml( newXml );

            System.Collections.Generic.List<XmlNode> nodes = new System.Collections.Generic.List<XmlNode>();

            for ( int i = 0; i < oldXmlDD.DocumentElement.ChildNodes.Count; i++ )
            {
                // shouldAdd is set when an identical counterpart exists, and only children where
                // it stays false are added.
                bool shouldAdd = false;
                // Nodes are not paired one to one, so two identical old children both count as
                // unchanged against a single identical new child.
                for ( int j = 0; j < newXmlDD.DocumentElement.ChildNodes.Count; j++ )
                {
                    if ( oldXmlDD.DocumentElement.ChildNodes[i].Name.ToString() == newXmlDD.DocumentElement.ChildNodes[j].Name.ToString()
                        && oldXmlDD.DocumentElement.ChildNodes[i].InnerXml == newXmlDD.DocumentElement.ChildNodes[j].InnerXml )
                    {
                        shouldAdd = true;
                        break;
                    }
                }
                if ( !shouldAdd )
                {
                    nodes.Add( oldXmlDD.DocumentElement.ChildNodes[i] );
                    differenceXmls.Add( DifferenceXml( nodes, rootName ) );
                    nodes.Clear();
                }
            }
            // Second pass: the same test, run from the new document's side.
            for ( int i = 0; i < newXmlDD.DocumentElement.ChildNodes.Count; i++ )
            {
                bool shouldAdd = false;
                for ( int j = 0; j < oldXmlDD.DocumentElement.ChildNodes.Count; j++ )
                {
                    if ( oldXmlDD.DocumentElement.ChildNodes[j].Name.ToString() == newXmlDD.DocumentElement.ChildNodes[i].Name.ToString()
                        && oldXmlDD.DocumentElement.ChildNodes[j].InnerXml == newXmlDD.DocumentElement.ChildNodes[i].InnerXml )
                    {
                        shouldAdd = true;
                        break;
                    }
                }
                if ( !shouldAdd )
                {
                    nodes.Add( newXmlDD.DocumentElement.ChildNodes[i] );
                    differenceXmls.Add( DifferenceXml( nodes, rootName ) );
                    nodes.Clear();
                }
            }
            if ( nodes.Count > 0 )
            {
                differenceXmls.Add( DifferenceXml( nodes, rootName ) );
                nodes.Clear();
            }
        } //EOF CreateDifferenceXmlEx2

        /// <summary>
        /// Returns the index of the first direct child of the root at or after nStartInx whose
        /// qualified Name matches exactly, or -1 if there is none.
        /// </summary>
        private static int FindNode( XmlDataDocument dataDoc, string sNodeName, int nStartInx )
        {
            for ( int i = nStartInx; i < dataDoc.DocumentElement.ChildNodes.Count; i++ )
            {
                if ( dataDoc.DocumentElement.ChildNodes[i].Name.ToString() == sNodeName )
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Builds one standalone document: a utf-8 declaration, a rootName element and, for each
        /// node, an element of the same name holding its InnerXml. The node's own attributes are
        /// not copied, and its inner XML is written as it is, without escaping.
        /// </summary>
        private static string DifferenceXml( System.Collections.Generic.List<XmlNode> newNodes, string rootName )
        {
            // doc is used only to create the declaration node.
            XmlDocument doc = new XmlDocument();
            using ( StringWriter sr = new StringWriter() )
            {
                using ( XmlTextWriter xw = new XmlTextWriter( sr ) )
                {
                    XmlDeclaration xmldecl = doc.CreateXmlDeclaration( "1.0", "utf-8", null );
                    xmldecl.WriteTo( xw );
                    xw.WriteStartElement( rootName );
                    foreach ( XmlNode node in newNodes )
                    {
                        xw.WriteStartElement( node.Name );
                        xw.WriteRaw( node.InnerXml );
                        xw.WriteEndElement();
                    }
                    xw.WriteEndElement();
                    xw.Close();
                    // Read after the XmlTextWriter has closed sr; StringWriter still returns its
                    // text.
                    return sr.ToString();
                }
            }
        }
    } //class XmlFormatting
}
