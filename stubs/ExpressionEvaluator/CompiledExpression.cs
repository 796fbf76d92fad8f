// Stand-in for ExpressionEvaluator.CompiledExpression<T> (the expression library, not served): a C#-like
// expression compiled into a function of a scope object, whose public members the expression names
// directly; the parsing and compiling are handed on to DynamicExpresso.Core.
using System;
using System.Text;
using DynamicExpresso;

namespace ExpressionEvaluator
{
    public class CompiledExpression<TResult>
    {
        private readonly string _expression;

        public CompiledExpression(string expression)
        {
            _expression = expression ?? throw new ArgumentNullException(nameof(expression));
        }

        /// <summary>The types the expression may name besides the scope's members.</summary>
        public TypeRegistry TypeRegistry { get; set; }

        /// <summary>
        /// Compiles the expression into a function of a scope: a bare name in the expression is a member of
        /// the scope object, a registered type name stands for that type.
        /// </summary>
        public Func<TScope, TResult> ScopeCompile<TScope>()
        {
            var interpreter = new Interpreter();
            if (TypeRegistry != null)
            {
                foreach (var entry in TypeRegistry.Types)
                {
                    interpreter.Reference(entry.Value, entry.Key);
                }
            }

            return interpreter.ParseAsDelegate<Func<TScope, TResult>>(ToDoubleQuotedStrings(_expression), "this");
        }

        /// <summary>A text in single quotes is a string here, as in a double-quoted one.</summary>
        private static string ToDoubleQuotedStrings(string expression)
        {
            var result = new StringBuilder(expression.Length);
            char quote = '\0';
            for (int i = 0; i < expression.Length; i++)
            {
                char c = expression[i];
                if (quote == '\0')
                {
                    if (c == '\'' || c == '"')
                    {
                        quote = c;
                        result.Append('"');
                    }
                    else
                    {
                        result.Append(c);
                    }
                }
                else if (c == '\\' && i + 1 < expression.Length)
                {
                    result.Append(c).Append(expression[++i]);
                }
                else if (c == quote)
                {
                    quote = '\0';
                    result.Append('"');
                }
                else
                {
                    result.Append(c == '"' ? "\\\"" : c.ToString());
                }
            }

            return result.ToString();
        }
    }
}
