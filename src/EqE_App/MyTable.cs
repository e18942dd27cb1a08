using DebugStuff;
using System;
using System.Linq;
using System.Net.WebSockets;
using System.Xml;

namespace EqE_App {                  // MyTable

	/// <summary>
	/// Matrix built as a vertical table stack of rows, each row a stack of cells; rows and columns
	/// are 1-indexed in getters, 0-indexed in insert methods.
	/// </summary>
	public class MyTable : MyStack {                  // MyTable
		public class Matrix {
			public Matrix( int r, int c )
			{

			}
		}

		public static int instance = 1;
		int myInstance;
		public static int kDefaultNodeFontSize = 60;

		public string SS_NamedPtr => Global.AddLeading_Hex( "Table", myInstance );
		public MyStack? myRows = null; //probably a child. holds child rows

		private Matrix? __myCoreMatrix = null; //store of core math data

		/// <summary>
		/// The indent is extended before the base call so both the base and this body log with the
		/// "MyTable: " prefix.
		/// </summary>
		public MyTable( string indent, MyRectangle rect, bool read_only ) // freshly made from toolbox
			: base( indent = indent + "MyTable: ", "", rect, read_only, eStkDir.Horz_LeftRight, eHorzAlign.Left, eVertAlign.Center )
		{
			myType.SetBit( bClassType.myTable );

			MyDebug.DoAssert( this.is_MyStack_Type(), "The dynamic keyword doesn't work on Mac, so this function MUST include every class derived from MyStack" );

			myRows = new MyTableStack( indent, "table_vstk", read_only );
			myAddChild(indent,  myRows );

		}

		public MyTable( string indent, string ele_name, string[,] table_xml, MyRectangle rect, bool read_only, MyTouches act )
			: base( indent = indent + "MyTable: ", "table_", rect, read_only, eStkDir.Horz_LeftRight, eHorzAlign.Left, eVertAlign.Center )
		{
			myType.SetBit( bClassType.myTable );

			MyDebug.DoAssert( this.is_MyStack_Type(), "The dynamic keyword doesn't work on Mac, so this function MUST include every class derived from MyStack" );

			_myXmlElement = ele_name;                                               //this table
			isElementBase = true;

			myRows = new MyTableStack( indent, "table_vstk", read_only );
			myAddChild(indent,  myRows );

			MyDebug.DPrint_whereFrom( $"{indent}{this.NamedPtr()}   here: ", true );
			// Logs every XML string before any row is built.
			for ( int nRows = 0; nRows < table_xml.GetLength( 0 ); nRows++ )
			{
				for ( int nCols = 0; nCols < table_xml.GetLength( 1 ); nCols++ )
				{
					MyDebug.DPrint( $"{indent}table_xml[{nRows}, {nCols}]: {table_xml[nRows, nCols]}" );
				}
			}

			// One row per first dimension of table_xml and one cell per second dimension; a cell
			// stays empty when its XML yields no node.
			for ( int nRows = 0; nRows < table_xml.GetLength( 0 ); nRows++ )
			{
				MyTableRow new_row = new MyTableRow( indent, "table_row", read_only );
				new_row.savedOriginalName = "table_row";
				myRows.myAddChild(indent,  new_row );

				for ( int nCols = 0; nCols < table_xml.GetLength( 1 ); nCols++ )
				{
					MyTableCell tableCell = new MyTableCell( indent, "", read_only );
					tableCell.savedOriginalName = "table_cell";
					new_row.myAddChild(indent,  tableCell );

					bool fixedXml = false; //ML_FromXml_recurse will write this (we don't care

					MyBase? cursor = null;
					MyBase? node = ML.ML_FromXml_recurse( indent + "-----: ", ML.Get_XmlDocElement( indent, table_xml[nRows, nCols], false, false, false ), null, read_only, act, ref fixedXml, null, false, ref cursor, false ); //recursive
					if ( node != null )
					{
						tableCell.myAddChild(indent,  node );
					}
				}
			}
		}

		/// <summary>
		/// Created lazily with the row and column counts at first access; later size changes do not
		/// resize it.
		/// </summary>
		public Matrix myCoreMatrix {
			get {
				if ( __myCoreMatrix == null )
				{
					__myCoreMatrix = new Matrix( this.Rows, this.Columns );
				}
				return __myCoreMatrix;
			}
		}

		public void load_from_Matrix(string indent, Matrix matrix )
		{
		}
		/// <summary>
		/// Table must already have at least the array's rows and columns; a smaller table yields
		/// null cells here.
		/// </summary>
		public void load_from_Matrix(string indent, double[,] __matrix )
		{
			int rows = __matrix.GetLength( 0 );
			int cols = __matrix.GetLength( 1 );

			for ( int w = 0; w < rows; w++ )
			{
				for ( int z = 0; z < cols; z++ )
				{
					MatrixCell tmp = this.getTableCell( w + 1, z + 1 )!; //row and col are 1 indexed
					string newXml = MyOp.double_to_xml( indent, __matrix[w, z], false );
					// Old content is cleared first so the cell holds just the new number.
					tmp.ClearList(indent, false ); //if I don't clear it myAddChild fails.
					tmp.myAddChild(indent,  ML.MakeFromXml( indent, newXml ) );
				}
			}
		}

		public int Rows {
			get { return myRows!.Count; }
		}
		public int Columns {
			// Column count comes from the first row only, so rows of other lengths are not
			// reflected.
			get { return Rows > 0 ? myRows!.ChildFirst().Count : 0; }
		}

		public void insertCell( string indent, MyBase mb, int row, int col ) //just one element
		{
			insertCell( indent, new MyBase[] { mb }, row, col );
		}

		/// <summary>
		/// 1-indexed; row or col of zero or less is not checked and reaches ChildAt with a negative
		/// index.
		/// </summary>
		public MatrixCell? getTableCell( int row, int col )
		{
			MyStack stk_children = GetChild_myTableStack();
			if ( row <= Rows && col <= Columns ) //row and col are 1 indexed
			{
				MyStack? tr = ( stk_children.ChildAt( row - 1 ) as MyStack );
				return ( MatrixCell? )( tr!.ChildAt( col - 1 ) ); //-1 to make index zero indexed
																  //return the cell
			}
			return null;
		}

		public MyBase? getTableRow( int row )
		{
			MyStack stk_children = GetChild_myTableStack();
			if ( row <= Rows ) //row and col are 1 indexed
			{
				return stk_children.ChildAt( row - 1 ); //-1 to make index  zero indexed
			}
			return null;
		}

		/// <summary>
		/// Returns the first child of the cell at the 1-indexed position, or null when it is not a
		/// MatrixCell or out of range.
		/// </summary>
		public MatrixCell? getTableMtxCell( int row, int col )
		{

			if ( this.Rows >= row ) //row and col are 1 indexed
			{
				MyBase? tr = getTableRow( row );
				if ( tr != null && tr.Count >= col ) //-1 to make index zero indexed
				{
					return ( ( MyTableCell )( tr.ChildAt( col - 1 ) ) ).ChildFirst() as MatrixCell; //return the cell
				}
			}
			return null;
		}

		/// <summary>
		/// Row and col here are 0-indexed; values at or beyond the current size only assert and
		/// insert nothing.
		/// </summary>
		public void insertCell( string indent, MyBase[] list, int row, int col ) //will shift other elements over to the right (decrease row length by 1). you can use this to insert a new column
		{
			MyDebug.DPrint( $"{indent}{this.NamedPtr()}    row:cell: {row}:{col}" );

			//here we are given a basic element (node) and we want to put it inside a td inside a tr as specified by the row+col
			MyTableCell parentCell = new MyTableCell( indent, "mtd", isReadOnly );
			foreach ( MyBase mb in list )    //mtd is a placeholder (doesn't exist in equation editor)
			{
				// Each element is detached from its previous parent and list before being placed
				// in the new cell.
				mb.set_myParent(indent, null );
				mb.List_Im_On = null;
				parentCell.myAddChild(indent,  mb );
			}

			if ( row < Rows )
			{
				MyDebug.DPrint( $"{indent}{this.NamedPtr()}  Current row:col  {Rows}:{Columns}" );
				if ( col < Columns )
				{
					MyDebug.DPrint( $"{indent}{this.NamedPtr()}  Insert cell at:  {row}" );
					// The cell is placed at col, shifting later cells to the right.
					myRows!.ChildAt( row )!.myAddChild(indent,  parentCell, insert: true, original_idx: col );
				}
				else //new column
				{
					MyDebug.DoAssert( false, "column must be in range of this table" );
				}
			}
			else //new row
			{
				MyDebug.DoAssert( false, "row must be in range of this table" );
			}
		}

		/// <summary>
		/// Builds a table from an mtable-like element whose children must be mtr rows, each holding
		/// mtd cells with exactly one child.
		/// </summary>
		public static MyTable? MakeTable( string indent, XmlElement xE, MyRectangle rect, bool read_only, MyTouches act, ref bool fixedXml, ref MyBase? cursor, bool debug_this )
		{
			MyDebug.DoAssert( xE.HasChildNodes, $"{indent} no child nodes  '{xE.OuterXml}'" );
			MyDebug.DoAssert( xE.ChildNodes.Count >= 1, $"{indent} expected >= 1    got {xE.ChildNodes.Count}     {xE.OuterXml}" );

			MyTable? stk = new( indent, rect, read_only );
			stk._myXmlElement = xE.LocalName;                         //this table
			stk.isElementBase = true;

			if ( debug_this )
			{
				MyDebug.DPrint( $"{indent}mrow::::    new stack:  {stk.NamedPtr()} " );
			}
			if ( debug_this )
			{
				MyDebug.DPrint( $"{indent}mrow::::      {xE.OuterXml} " );
			}

			if ( debug_this )
			{
				MyDebug.DPrint( $"{indent}this_stk: {(stk != null? stk.NamedPtr():"-null-")}  {stk?.myOrientation.ToString()??"-null-"}" );
			}

			int nRows = 0;
			int nCols = 0;
			foreach ( XmlNode xmlChild in xE )
			{
				MyAttrs attr = MyAttrs.GetAttribs( indent, xmlChild );
				if ( xmlChild.LocalName != "mtr" )
				{
					MyDebug.DPrint( $"{indent}can only have mtr elements here, got: {xmlChild.LocalName}     xml: {xE.OuterXml}", true );
					MyDebug.DoAssert( false, "can only have mtr elements here, got: " + xmlChild.LocalName );
				}
				// Column count restarts per row and is used only for logging.
				nCols = 0;
				nRows++;
				

				MyTableRow? new_row = new MyTableRow( indent, "", read_only );
				new_row.savedOriginalName = "table_row";
				stk.myRows!.myAddChild(indent,  new_row );
				new_row.applyAttrs(indent,  attr ); //currently only checking for matrixrow


				foreach ( XmlNode xmlChildInChild in xmlChild )
				{
					MyAttrs childAttr = MyAttrs.GetAttribs( indent, xmlChildInChild );
					if ( xmlChildInChild.LocalName != "mtd" ) //added mar 2 2023
					{
						MyDebug.DPrint( $"{indent}can only have mtd elements here, got: {xmlChildInChild.LocalName}     xml: {xE.OuterXml}", true );
						MyDebug.DoAssert( false, "can only have mtd elements here, got: " + xmlChildInChild.LocalName );
					}

					//let's get the cell set up first
					MyDebug.DoAssert( xmlChildInChild.HasChildNodes, "must have exactly one child here got: zero" ); //there should be exactly one child here
					MyDebug.DoAssert( xmlChildInChild.ChildNodes.Count == 1, "must have exactly one child here got: " + xmlChildInChild.ChildNodes.Count ); //there should be exactly one child here
					nCols++;


					MyTableCell? mtd = new MyTableCell( indent, "", read_only );
					mtd.savedOriginalName = "table_cell";
					mtd.applyAttrs(indent,  childAttr ); //currently only checking for matrixrow
					new_row.myAddChild(indent,  mtd );

					//now set up its child
					MyBase? node = ML.ML_FromXml_recurse( indent + "-----: ", xmlChildInChild.FirstChild, null, read_only, act, ref fixedXml, null, false, ref cursor, false ); //recursive

					if ( node != null )
					{
						mtd.myAddChild(indent,  node );
						MyDebug.DPrint( $"{indent} {nRows}:{nCols}      {MyEquation.calcIt( indent, node.getXml(indent) )}" );
					}
				}
			}
			return stk;
		}

		public MyStack MakeRow(string indent,MyBase mb)
		{
			return MakeRow( indent, [mb] );
		}
		/// <summary>
		/// With num_columns of 1 all elements go into one left-aligned cell; otherwise each element
		/// gets its own cell, so the row width equals list.Length.
		/// </summary>
		public MyStack MakeRow(string indent,MyBase[] list, int num_columns = 1 )
		{
			MyDebug.DPrint( $"{indent}{this.NamedPtr()}   build row with: num_columns {num_columns}   and list.Length {list.Length}" );
			MyTableRow row = new( indent, "mtr", isReadOnly );

			if ( num_columns == 1 )
			{
				MyTableCell parentCell = new MyTableCell( indent, "mtd", isReadOnly ); //mar 5th 2023
				parentCell.myHorzAlign = eHorzAlign.Left;
				for ( int i = 0; i < list.Length; i++ )
				{
					list[i].set_myParent(indent, null );
					list[i].List_Im_On = null;
					parentCell.myAddChild(indent,  list[i] );
				}
				row.myAddChild(indent,  parentCell );
				MyDebug.DPrint( $"{indent}{this.NamedPtr()}   added row {row.NamedPtr()} " );
			}
			else
			{
				for ( int i = 0; i < list.Length; i++ )
				{
					list[i].set_myParent(indent, null );
					list[i].List_Im_On = null;
					MyTableCell parentCell = new MyTableCell( indent, "mtd", isReadOnly ); //mar 5th 2023
					parentCell.myAddChild(indent,  list[i] );    //mtd is a placeholder
					row.myAddChild(indent,  parentCell );
				}
			}

			return row;
		}

		//the matrix columns will remain unchanged
		public void InsertMatrixRow(string indent, MyStack new_row, int row ) // adds to the end of the outer table
		{
			MyDebug.DPrint( $"{indent}{this.NamedPtr()}    row_num: {row}" );
			// An empty table accepts a row of any width; otherwise the row must match the column
			// count.
			if ( ( Rows == 0 && Columns == 0 ) || new_row.Count == Columns ) //must match otherwise the other cells won't know where to go
			{
				MyDebug.DPrint( $"{indent}{this.NamedPtr()}   column width matches, check row to insert in range row: {row}" );
				if ( row <= Rows ) // row num must be less than the total number of rows
				{
					MyDebug.DPrint( $"{indent}{this.NamedPtr()}   column width matches, insert row at: {row}" );

					// Indices before the last row insert at that index; the last index and Rows
					// itself append, e.g. with 3 rows, row 2 or 3 appends.
					if ( row < ( Rows - 1 ) )
					{
						myRows!.myAddChild(indent,  new_row, insert: true, original_idx: row );
					}
					else
					{
						myRows!.myAddChild(indent,  new_row );
					}
				}
				else
				{
					MyDebug.DoAssert( false, "row number too high, got: " + row );
				}
			}
			else
			{
				MyDebug.DoAssert( false, $"incorrect number of columns, exp: {Columns}   got: {new_row.Count}" );
			}
		}

		public void InsertMatrixColumn( string indent, MyBase[] list, int col )  //inserts a new column into the matrix cells -- adds a new column to all the existing rows
																				 //the number of existing rows remain the same (exactly one new element will be added to each existing row)
		{
			MyDebug.DPrint( $"{indent}{this.NamedPtr()}  current: {Columns}  col: {col}" );
			// col must be below the current width and one element is needed per row.
			MyDebug.DoAssert( col < Columns, "column too high" );
			MyDebug.DoAssert( list.Length == Rows, $"incorrect number of rows passed in: exp: {Rows}  got: {list.Length}" );
			foreach ( MyBase mb in list )
			{
				mb.set_myParent(indent, null );
				mb.List_Im_On = null;
			}

			int startColumns = Columns;
			for ( int x = 0; x < Rows; x++ )
			{
				MyDebug.DPrint( $"{indent}{this.NamedPtr()}  Current row:col  {Rows}:{Columns}" );
				MyBase tr = myRows!.ChildAt( x )!;
				// Compared against the width taken before the loop, so every row places the new
				// cell the same way.
				if ( col < startColumns - 1 ) //new column
				{
					tr.myAddChild(indent,  list[x], insert: true, original_idx: col );
				}
				else
				{
					tr.myAddChild(indent,  list[x] );
				}
			}
		}

		public bool checkSel_WholeTable( string indent )
		{
			bool allSelected = false;
			DumpAll( indent ); // give me some output so I can figure this out
			int count = 0;
			// The whole table counts as selected only when every cell has its children selected;
			// an empty table has total 0 and so counts as selected.
			int total = Rows * Columns;
			MyStack stk_children = GetChild_myTableStack();
			for ( int i = 0; i < Rows; ++i )
			{
				for ( int j = 0; j < Columns; ++j )
				{
					MyStack tableCell = ( MyStack )( ( stk_children.ChildAt( i ) as MyStack )!.ChildAt( j ) )!;
					if ( MyStack.chkSG_ChildrenSelected(indent,  tableCell ) )
					{
						count++;
					}
				}
			}

			if ( total == count )
			{
				setIsSelected();
				allSelected = true;
			}
			return allSelected;
		}

		public bool checkDelete_WholeTable( string indent )
		{
			bool allDeleted = false;
			DumpAll( indent ); // give me some output so I can figure this out
			int count = 0;
			// Same count rule as selection: every cell must report deleted children, and an empty
			// table is marked deleted.
			int total = Rows * Columns;
			MyStack stk_children = GetChild_myTableStack();
			for ( int i = 0; i < Rows; ++i )
			{
				for ( int j = 0; j < Columns; ++j )
				{
					MyStack tableCell = ( MyStack )( ( stk_children.ChildAt( i ) as MyStack )!.ChildAt( j ) )!;
					if ( MyStack.chkSG_ChildrenDeleted(indent,  tableCell ) )
					{
						count++;
					}
				}
			}

			if ( total == count )
			{
				setIsDeleted();
				allDeleted = true;
			}
			return allDeleted;
		}

		public bool checkDelete_WholeFunc( string indent )
		{
			bool allDeleted = false;
			DumpAll( indent ); // give me some output so I can figure this out
			int count = 0;
			int total = Rows * Columns;
			MyStack stk_children = GetChild_myTableStack();
			for ( int i = 0; i < Rows; ++i )
			{
				for ( int j = 0; j < Columns; ++j )
				{
					MyStack tableCell = ( MyStack )( ( stk_children.ChildAt( i ) as MyStack )!.ChildAt( j ) )!;
					if ( MyStack.chkSG_ChildrenDeleted(indent,  tableCell ) )
					{
						count++;
					}
				}
			}

			if ( total == count )
			{
				setIsDeleted();
				allDeleted = true;
			}
			return allDeleted;
		}

		public string DumpExtraStuff()
		{
			return base.DumpExtraStuff();
		}


		public override bool isEqualTo( string indent, MyBase n ) //include extra fields  --  this is a virtual method
		{
			// Different runtime types are never equal; same types compare by recursive structure.
			if ( this.GetType() != n.GetType() )
			{
				return false;
			}

			return this.isEqualTo_recurse( $"{indent}    ", n );
		}
	}                   
}
