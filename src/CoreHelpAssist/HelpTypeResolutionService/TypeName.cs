using System;
using System.Collections.Generic;
using System.Text;

namespace DevExpress.HelpAssist.TypeResolution {
    /// <summary>
    /// Parsed form of a C#-style type name such as "Dictionary&lt;string, List&lt;int&gt;&gt;": the
    /// dotted name plus its nested type arguments.
    /// </summary>
    public class TypeName {
        private readonly List<TypeName> typeArguments = new List<TypeName>();
        
        public string Name { get; private set; }
        public IEnumerable<TypeName> TypeArguments { get { return typeArguments; } }

        private static bool SkipSpaces(string input, ref int index) {
            bool result = false;
            while(index < input.Length && Char.IsWhiteSpace(input[index])) {
                ++index;
                result = true;
            }
            return result;
        }
        /// <summary>
        /// Parses from index and leaves index at the first unconsumed character. Returns false for
        /// empty input, an index out of range, or an unclosed "&lt;". On false, result may be a
        /// partial object and must be ignored.
        /// </summary>
        internal static bool TryParseCore(string input, ref int index, out TypeName result) {
            result = null;
            if(String.IsNullOrEmpty(input))
                return false;
            if(index < 0 || index >= input.Length)
                return false;        
            result = new TypeName();
            StringBuilder nameBuilder = new StringBuilder();
            List<TypeName> arguments = new List<TypeName>();
            bool lastDotChar = false;
            while(index < input.Length) {
                bool hasSpaces = SkipSpaces(input, ref index);
                if(index >= input.Length)
                    break;
                char ch = input[index];
                if(Char.IsLetterOrDigit(ch) || ch == '_') {
                    if(nameBuilder.Length > 0) {
                        // Whitespace ends the name unless it follows a dot: "System. Int32" stays
                        // one name, while "int string" stops before "string".
                        if(hasSpaces && !lastDotChar)
                            break;
                    }
                    nameBuilder.Append(ch);
                    lastDotChar = false;
                    ++index;
                    continue;
                }
                else if(ch == '.') {
                    nameBuilder.Append(ch);
                    lastDotChar = true;
                    ++index;
                    continue;
                }
                else if(ch == '<') {
                    // Each argument is parsed recursively up to a ',' or '>'. Empty arguments are
                    // allowed, so "Dictionary<,>" has two arguments with empty names.
                    ++index;
                    bool process = true;
                    while(process) {
                        TypeName typeArgument;
                        if(!TryParseCore(input, ref index, out typeArgument))
                            return false;
                        if(index >= input.Length)
                            return false;
                        arguments.Add(typeArgument);
                        SkipSpaces(input, ref index);
                        if(input[index] == ',')
                            ++index;
                        else if(input[index] == '>') {
                            process = false;
                            ++index;
                        }
                        else
                            return false;
                    }
                    // Parsing ends after the closing '>', so trailing text such as "[]" is not
                    // part of this name.
                    if(!process)
                        break;
                    continue;
                }
                break;
            }
            result.Name = nameBuilder.ToString();
            result.typeArguments.AddRange(arguments);
            return true;
        }
        public static bool TryParse(string input, out TypeName result) {
            int index = 0;
            return TryParseCore(input, ref index, out result);
        }
        /// <summary>
        /// Parses consecutive names until the input ends or a parse consumes nothing. That also
        /// stops the loop at a character no parse accepts, such as ','. Always returns true, with
        /// result holding the names parsed before stopping.
        /// </summary>
        public static bool TryParseNames(string input, out IEnumerable<TypeName> result) {
            List<TypeName> arguments = new List<TypeName>();
            result = arguments;
            try {
                int index = 0;
                int startIndex = -1;
                TypeName typeArgument;
                while(index != startIndex) {
                    startIndex = index;
                    if(!TryParseCore(input, ref index, out typeArgument) || index == startIndex)
                        break;
                    arguments.Add(typeArgument);
                }
            } catch(Exception ex) {
                DevExpress.Diagnostics.Log.SendException(ex);
            }
            return true;
        }
        /// <summary>
        /// The metadata form uses only the argument count: "Dictionary&lt;string, int&gt;" gives
        /// "Dictionary`2", and the argument names are dropped.
        /// </summary>
        public string GetMetaDataName() {
            StringBuilder resultBuilder = new StringBuilder();
            resultBuilder.Append(Name);
            if(typeArguments.Count > 0) {
                resultBuilder.Append('`');
                resultBuilder.Append(typeArguments.Count.ToString());
            }
            return resultBuilder.ToString();
        }
    }
}
