/*
 * Defers evaluating LINQ expressions until a criteria node's operands or value are first read.
 * Each class compiles its stored expression into a delegate, invokes it once, and caches the
 * outcome in the base operator. Any result that the dictionary maps to a class with a key property
 * is replaced by that object's id. The compiled flag starts false only in the expression
 * constructors; the parameterless constructors set it true, so those instances just return
 * whatever base state they hold.
 */
using System;
using System.Linq.Expressions;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.Metadata;
using System.Collections;
namespace DevExpress.Xpo.Helpers
{
    public class InOperatorCompiler : InOperator
    {
        Expression e;
        XPDictionary dictionary;
        bool compiled;
        public InOperatorCompiler() { compiled = true; }
        public InOperatorCompiler(XPDictionary dictionary, CriteriaOperator leftOperand, Expression expression)
            : base(leftOperand)
        {
            this.e = expression;
            this.dictionary = dictionary;
        }
        public Expression Expression { get { return e; } }
        public override CriteriaOperatorCollection Operands
        {
            get
            {
                if (!compiled)
                {
                    // The expression must produce something assignable to IEnumerable, or building
                    // the lambda throws; compilation and invocation happen only on the first read.
                    Expression<Func<IEnumerable>> lambda = Expression.Lambda<Func<IEnumerable>>(e);
                    IEnumerable result = lambda.Compile().Invoke();
                    foreach (object item in result)
                    {
                        // A null class info means the item is not a mapped object, so the raw item
                        // is kept; a mapped object whose key is 5 becomes OperandValue(5).
                        XPClassInfo ci = dictionary.QueryClassInfo(item);
                        base.Operands.Add(new OperandValue(ci != null && ci.KeyProperty != null ? ci.GetId(item) : item));
                    }
                    compiled = true;
                }
                return base.Operands;
            }
        }
    }
    public class ConstantCompiler : OperandValue
    {
        Expression e;
        bool compiled;
        XPDictionary dictionary;
        public Expression Expression { get { return e; } }
        public ConstantCompiler() { compiled = true; }
        public ConstantCompiler(XPDictionary dictionary, Expression expression)
        {
            this.e = expression;
            this.dictionary = dictionary;
        }
        public override object Value
        {
            get
            {
                if (!compiled)
                {
                    // Convert boxes value-type results, so an expression of any type fits
                    // Func<object>.
                    Expression<Func<object>> lambda = Expression.Lambda<Func<object>>(Expression.Convert(e, typeof(object)));
                    object value = lambda.Compile().Invoke();
                    XPClassInfo ci = dictionary.QueryClassInfo(value);
                    if (ci != null && ci.KeyProperty != null) value = ci.GetId(value);
                    // Storing into base.Value lets later reads skip compiling again.
                    base.Value = value;
                    compiled = true;
                }
                return base.Value;
            }
        }
    }
}
