using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using bririzoLib;
using vdIFC;

namespace bririzoMsrmntsIfc
{
    /// <summary>
    /// A measurement formula such as "[BaseQuantities.NetVolume]*1.05": each "[Group.Prop]"
    /// names a numeric property of the element type and is replaced by a product's value of it
    /// (0 when missing or not a number); the arithmetic is evaluated by System.Data.
    /// </summary>
    internal class IfcExpression
    {
        #region Data
        /// <summary>The text around the properties: m_Texts[i] comes before m_Props[i].</summary>
        private readonly List<string> m_Texts = new List<string>();
        private readonly List<IIfcObjectProp> m_Props = new List<IIfcObjectProp>();
        private readonly DataTable m_Evaluator = new DataTable();
        #endregion

        private IfcExpression()
        {
        }

        #region Members

        /// <summary>
        /// Reads and checks a formula against the numeric properties of a type; null when it is
        /// empty, malformed, names a property the type has no numeric value for, or does not
        /// give a number.
        /// </summary>
        public static IfcExpression Compile(IfcModel model, string ifcType, string expression)
        {
            if (string.IsNullOrWhiteSpace(expression))
                return null;

            IfcExpression res = new IfcExpression();
            StringBuilder text = new StringBuilder();
            int pos = 0;
            while (pos < expression.Length)
            {
                char c = expression[pos];
                if (c == ']')
                    return null;
                if (c != '[')
                {
                    text.Append(c);
                    pos++;
                    continue;
                }

                int end = expression.IndexOf(']', pos + 1);
                if (end < 0)
                    return null;
                string name = expression.Substring(pos + 1, end - pos - 1).Trim();
                if (name.Length == 0 || name.IndexOf('[') >= 0)
                    return null;

                IIfcObjectProp prop = model != null ? model.GetProp(ifcType, name) : null;
                if (prop == null || prop.Type != IfcObjectPropType.Numeric)
                    return null;

                res.m_Texts.Add(text.ToString());
                res.m_Props.Add(prop);
                text.Clear();
                pos = end + 1;
            }
            res.m_Texts.Add(text.ToString());

            return res.IsValid() ? res : null;
        }

        /// <summary>
        /// Evaluates the formula with every property at 1: a syntax error, an unknown name or a
        /// result that is not a number makes it invalid; an arithmetic error (a division by
        /// zero) does not, since real values may differ.
        /// </summary>
        private bool IsValid()
        {
            try
            {
                object res = m_Evaluator.Compute(Build(m_Props.Select(p => 1m)), "");
                return res == null || res == DBNull.Value || IfcModel.IsNumber(res);
            }
            catch (ArithmeticException)
            {
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// The unit of the formula: the property's unit when it is exactly one property, ""
        /// otherwise.
        /// </summary>
        public string Unit
        {
            get
            {
                if (m_Props.Count != 1 || m_Texts.Any(t => t.Trim().Length > 0))
                    return "";
                IfcObjectProp prop = m_Props[0] as IfcObjectProp;
                return prop != null ? prop.Unit : "";
            }
        }

        #endregion

        #region Members

        /// <summary>The sum of the formula over the products; 0 with none.</summary>
        public decimal Sum(IEnumerable<vdIFCProduct> products)
        {
            decimal sum = 0m;
            foreach (vdIFCProduct product in products)
                sum += Evaluate(product);
            // Without trailing zeros (36.0 is 36), as the editors show it.
            return sum / 1.000000000000000000000000000000000m;
        }

        /// <summary>
        /// The formula's value for one product; a product the arithmetic fails on (a division by
        /// zero, an overflow) counts 0.
        /// </summary>
        public decimal Evaluate(vdIFCProduct product)
        {
            IEnumerable<decimal> values = m_Props.Select(p => ToDecimal(IfcModel.GetPropValue(product, p.PropGroup, p.PropName)));
            try
            {
                object res = m_Evaluator.Compute(Build(values), "");
                if (res == null || res == DBNull.Value)
                    return 0m;
                return Convert.ToDecimal(res, CultureInfo.InvariantCulture);
            }
            catch (ArithmeticException)
            {
                return 0m;
            }
        }

        private string Build(IEnumerable<decimal> values)
        {
            StringBuilder res = new StringBuilder(m_Texts[0]);
            int i = 1;
            foreach (decimal value in values)
            {
                res.Append(Literal(value));
                res.Append(m_Texts[i++]);
            }
            return res.ToString();
        }

        /// <summary>
        /// A value as a bracketed decimal literal, e.g. "(7.23)" or "(-3.0)": the decimal point
        /// keeps System.Data calculating in decimals.
        /// </summary>
        private static string Literal(decimal value)
        {
            string s = value.ToString(CultureInfo.InvariantCulture);
            if (s.IndexOf('.') < 0)
                s += ".0";
            return "(" + s + ")";
        }

        /// <summary>A property value as a number: missing values and non-numbers are 0.</summary>
        public static decimal ToDecimal(object value)
        {
            if (!IfcModel.IsNumber(value))
                return 0m;
            try
            {
                double d = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                if (double.IsNaN(d) || double.IsInfinity(d))
                    return 0m;
                return value is double || value is float ? (decimal)d : Convert.ToDecimal(value, CultureInfo.InvariantCulture);
            }
            catch (OverflowException)
            {
                return 0m;
            }
        }

        #endregion
    }
}
