/*
 * Plain data holders: a named parameter that combines component items and carries a type, a label
 * pairing a parameter id and name with its unit and archive error, and a timestamp with archive
 * values kept as strings. Constructors only set defaults so that strings and lists start non-null.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Schema;
using System.Xml.Serialization;
using DevExpress.XtraEditors;
using ObvaTo.Data;
using ObvaTo.Drivers;
using ObvaTo.Guardant;
using ObvaTo.Services;
using ObvaTo.Data.SymbolSchema;

namespace ObvaTo.Forms
{
    public class PAMelvizaParam
    {
        public string Name; // Имя параметра

        //Комбинированный параметр 
        public List<PAMelvizaParamItem> Params; //Совокупность всех составляющих параметров

        public TypeParam TypeParam; //Тип параметра

        public PAMelvizaParam()
        {
            Name = "";

            Params = new List<PAMelvizaParamItem>();
        }

        /// <summary>
        /// Name is first set to empty, then overwritten by the argument, so a null argument still
        /// leaves Name null.
        /// </summary>
        public PAMelvizaParam(string Name)
        {
            this.Name = "";

            Params = new List<PAMelvizaParamItem>();

            this.Name = Name;
        }

        /// <summary>
        /// Displaying the object as text shows its Name.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }


    public class StructLabelArchUnits
    {
        public int idParam;
        public string nameParam;
        public string unit;
        public ArchErrorEnum Error;

        public StructLabelArchUnits()
        {
            nameParam = "";
            unit = "";
        }
    }

    public class StructLabelArchValue
    {
        public DateTime dtTm;
        public List<string> ValueArch;

        public StructLabelArchValue()
        {
            ValueArch = new List<string>();
        }
    }
}
