using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Reflection.Emit;
using System.Threading;

namespace Talnetec.Core {
	public sealed class ParserOld {
	
        public static Hashtable EventChannels = new Hashtable();
        public static Hashtable FftBar = new Hashtable();
        
        public string Original;

		private char[] toParse;
		private char look; //het huidige karakter
		private int stringIndex = 0; //de huidige locatie in de parseString

		//object voor lazy parse
		private Object parse;
		private Type parseType;

		//IL
		private ILGenerator myIL;
		private ILGenerator conIL;
		
		private ILGenerator il_setVar;
		private ILGenerator il_setSample;
		private ILGenerator il_setFftBar;

		private FieldBuilder field_vars;
		private FieldBuilder field_sample;
		private FieldBuilder field_FftBar;

		private MethodBuilder met_setVar;
		private MethodBuilder met_setSample;
		private MethodBuilder met_setFftBar;
        
        ///////////////////////////////////////////////////////////////////
        //Start of Class
		public ParserOld() {	}

		public ParserOld(string value) : this() {
			Parse(value);
		}
        
		#region private
		private static bool isMulop(char v) {
			return ((v=='*') || (v=='/') || (v=='%'));
		}
		
		private static bool isAddop(char v) {
			return((v=='-') || (v=='+'));
		}
		
		private void mul() {
			match('*'); term(); myIL.Emit(OpCodes.Mul);
		}
		private void mod() {
			match('%'); term(); myIL.Emit(OpCodes.Rem);
		}		
		private void div() {
			match('/'); term(); myIL.Emit(OpCodes.Div);
		}
		private void add() {
			match('+'); term(); myIL.Emit(OpCodes.Add);
		}
		private void sub() {
			match('-'); term(); myIL.Emit(OpCodes.Sub);
		}

		/// <summary>
		/// Matches a character with the current character 'look'
		/// </summary>
		/// <param name="a">Character that to be matched</param>
		/// <returns>true if the matching is succesful</returns>
		private bool match(char a) {
			if (look!=a) 
				throw(new Error("parse error : "+a+" expected"));
			readChar();
			return true;
		}

		public void SetVar(int index, float a) {
			parseType.InvokeMember("setVar", BindingFlags.InvokeMethod, null, parse, new object[2]{index, a});
		}

		public void SetSample(Hashtable a) {
			parseType.InvokeMember("setSample", BindingFlags.InvokeMethod, null, parse, new object[1]{a});
		}


		public void SetFftBar(Hashtable a) {
			parseType.InvokeMember("setFftBar", BindingFlags.InvokeMethod, null, parse, new object[1]{a});
		}



		private void readNumber() {
			string c="";
            float sign=1;

            if (look=='-') {
                sign = -1f;
                readChar();
                if (!Char.IsNumber(look) && (look!='.')) {
                    factor();
                    myIL.Emit(OpCodes.Neg);
                    return;
                }
            }
            
			while ((Char.IsNumber(look)||(look=='.')) && (look!='\0')) {
				c+=look;
				readChar();
			}

			myIL.Emit(OpCodes.Ldc_R4, sign*float.Parse(c, CultureInfo.InvariantCulture));
        }

		private void readNumberInt32() {
			string c="";

            while ((Char.IsNumber(look)||(look=='.')) && (look!='\0')) {
				c+=look;
				readChar();
			}

			myIL.Emit(OpCodes.Ldc_I4, int.Parse(c));
		}


		/// <summary>
		/// A factor is a number, an expression in brackets or a term with a minus sign in front.
		/// A term is a number, a variable or a function with its argument in brackets. 
		/// </summary>
		private void factor() {

			if (look=='(') {

				match('(');
				expression();
				match(')');

			}else if (look=='s') {

				match('s');
				match('(');
				expression();
				myIL.EmitCall(OpCodes.Call, typeof(System.Math).GetMethod("Sin"), null);
				match(')');

			}else if (look=='i') {

				match('i');
				match('(');

				myIL.Emit(OpCodes.Ldarg_0);	//haal het huidige object op
				myIL.Emit(OpCodes.Ldfld, field_sample); 
				readNumberInt32();
				myIL.Emit(OpCodes.Box, typeof(int)); //maak desda (int) tot (Object)
				myIL.EmitCall(OpCodes.Callvirt, typeof(Hashtable).GetMethod("get_Item"), null); //haal het float object op uit de Hashtable
				//de hashtable levert een object (locatie geheugen waar value staat) af
				//dit object moet als float worden beschouwd, hiervoor gebruiken we unbox
				//dit zorgt ervoor dat de locatie van het object op de stack wordt geplaat
				myIL.Emit(OpCodes.Unbox, typeof(float))	; //maak van (Object) de locatie van de waarde van het object 
				//ldind_R4 pushed de waarde van de locatie die op stack staat op de stack in R4
				myIL.Emit(OpCodes.Ldind_R4); //haal de waarde van de locatie van het object op
				match(')');
								
			}else if (look=='f') {

				match('f');
				match('(');
				myIL.Emit(OpCodes.Ldarg_0);	//haal het huidige object op
				myIL.Emit(OpCodes.Ldfld, field_FftBar); 
				readNumberInt32();
				myIL.Emit(OpCodes.Box, typeof(int)); //maak desda (int) tot (Object)
				myIL.EmitCall(OpCodes.Callvirt, typeof(Hashtable).GetMethod("get_Item"), null); //haal het float object op uit de Hashtable
				//de hashtable levert een object (locatie geheugen waar value staat) af
				//dit object moet als float worden beschouwd, hiervoor gebruiken we unbox
				//dit zorgt ervoor dat de locatie van het object op de stack wordt geplaat
				myIL.Emit(OpCodes.Unbox, typeof(float))	; //maak van (Object) de locatie van de waarde van het object 
				//ldind_R4 pushed de waarde van de locatie die op stack staat op de stack in R4
				myIL.Emit(OpCodes.Ldind_R4); //haal de waarde van de locatie van het object op
				match(')');
            
			}else if ((look=='x')||(look=='y')||(look=='z')||(look=='t')) { //variable

				myIL.Emit(OpCodes.Ldarg_0);	//haal het huidige object op
				myIL.Emit(OpCodes.Ldfld, field_vars);
				//hetgeen hierboven wordt ingestoken wordt op de parameters stack van Ldind_... gezet (op de <parameters> plek)
				//http://www.cs.cornell.edu/Projects/critical_elements/ipnotes/IL/IL_Instructions.htm

				switch(look) {
					case 't':	myIL.Emit(OpCodes.Ldc_I4, (int)0);	break; //haal de tijd op
					case 'x':	myIL.Emit(OpCodes.Ldc_I4, (int)1);	break; //haal de xvariable op
					case 'y':	myIL.Emit(OpCodes.Ldc_I4, (int)2);	break; //haal de yvariable op
					case 'z':	myIL.Emit(OpCodes.Ldc_I4, (int)3);	break; //haal de zvariable op
				}

				//haal de R4 op van de huidige index op de stack -> Float32
				myIL.Emit(OpCodes.Ldelem_R4);
				
				match(look);
                
			}else if (look=='c') { //cosinus

				match('c');
				match('(');
				expression();
				myIL.EmitCall(OpCodes.Call, typeof(System.Math).GetMethod("Cos"), null);
				match(')');
                
			}else if (look=='\0') { //einde string

				throw(new Error("parse error : unexpected end of string"));
				
			}else{ //nummeral
				readNumber();
			}
		}

		private void term() {
			factor();
			while(isMulop(look)) {
				if (look=='*')  mul();
				else if (look=='/') div();
				else if (look=='%') mod();
			}
		}

		private void expression() {
			term();
			
			while(isAddop(look)){
				if (look=='+') add();
				else if (look=='-') sub();
			}
		}
		
		/// <summary>
		/// Read the next character of the string.
		/// </summary>
		private char readChar() {
			if (stringIndex<toParse.Length) {
				look = toParse[stringIndex++];
			}else{
				look = '\0';
			}
			return look;
		}

		/// <summary>
		/// Parses a string to assembly
		/// </summary>
		public void ParseString(string stringToParse) {
            toParse = stringToParse.ToCharArray();
			stringIndex = 0;
			readChar();
			expression();
			if (look!='\0')
				throw(new Error("parse error : unexpected character "+look));
		}

		/// <summary>
		/// Creates a testOBJECT and it's function Calculate() by dynamic assembly.
		/// </summary>
		/// <param name="function">The function that needs to parse.</param>
		public void Parse(string function) {
			Original = function;
			
            AppDomain myDomain = Thread.GetDomain();
			AssemblyName myAsmName = new AssemblyName();			
			myAsmName.Name = "DynamicParserAssembly";
			
			AssemblyBuilder myAsmBuilder = myDomain.DefineDynamicAssembly(myAsmName, AssemblyBuilderAccess.Run);
			ModuleBuilder myModBuilder = myAsmBuilder.DefineDynamicModule("DynamicParserAssembly");
            TypeBuilder testTypeBuilder = myModBuilder.DefineType("DynamicParserAssembly", TypeAttributes.Public);

            field_vars = testTypeBuilder.DefineField("variables", typeof(float[]), FieldAttributes.Private);
			field_sample = testTypeBuilder.DefineField("sample", typeof(Hashtable), FieldAttributes.Public);
			field_FftBar = testTypeBuilder.DefineField("fftbar", typeof(Hashtable), FieldAttributes.Public);

			#region Constructor
			ConstructorBuilder myFuncCons = testTypeBuilder.DefineConstructor(MethodAttributes.Public, CallingConventions.Standard, null);
			conIL = myFuncCons.GetILGenerator();
			conIL.Emit(OpCodes.Ldarg_0);
			conIL.Emit(OpCodes.Ldc_I4, (int)255);
			conIL.Emit(OpCodes.Newarr, typeof(float));
			conIL.Emit(OpCodes.Stfld, field_vars);
			conIL.Emit(OpCodes.Ret);
			#endregion
			#region Methods
				#region setVar
			met_setVar = testTypeBuilder.DefineMethod("setVar", MethodAttributes.Public, typeof(void), new Type[2]{typeof(int), typeof(float)});
			il_setVar = met_setVar.GetILGenerator();
			il_setVar.Emit(OpCodes.Ldarg_0);
			il_setVar.Emit(OpCodes.Ldfld, field_vars);
			il_setVar.Emit(OpCodes.Ldarg_1);
			il_setVar.Emit(OpCodes.Ldarg_2);
			il_setVar.Emit(OpCodes.Stelem_R4);
			il_setVar.Emit(OpCodes.Ret);
				#endregion

				#region setSample
            met_setSample = testTypeBuilder.DefineMethod("setSample", MethodAttributes.Public, typeof(void), new Type[1]{typeof(Hashtable)});
			il_setSample = met_setSample.GetILGenerator();
			il_setSample.Emit(OpCodes.Ldarg_0);
			il_setSample.Emit(OpCodes.Ldarg_1);
			il_setSample.Emit(OpCodes.Stfld, field_sample);
			il_setSample.Emit(OpCodes.Ret);
			#endregion
			
			#region setFftBar
			met_setFftBar = testTypeBuilder.DefineMethod("setFftBar", MethodAttributes.Public, typeof(void), new Type[1]{typeof(Hashtable)});
			il_setFftBar = met_setFftBar.GetILGenerator();
			il_setFftBar.Emit(OpCodes.Ldarg_0);
			il_setFftBar.Emit(OpCodes.Ldarg_1);
			il_setFftBar.Emit(OpCodes.Stfld, field_FftBar);
			il_setFftBar.Emit(OpCodes.Ret);
			#endregion
			#endregion
			#region Method Calculate
			MethodBuilder myFuncMethod = testTypeBuilder.DefineMethod("Calculate", MethodAttributes.Public, typeof(float), null);
			myIL = myFuncMethod.GetILGenerator();
			ParseString(function);
			myIL.Emit(OpCodes.Ret);
			#endregion
			parseType = testTypeBuilder.CreateType();
			parse = Activator.CreateInstance(parseType);
		}
		#endregion

		// Interface van de class
		#region public
		/// <summary>
		/// Calculates the result of the parsed string.
		/// </summary>
		public float Calculate() {
			return (float)parseType.InvokeMember("Calculate", BindingFlags.InvokeMethod, null, parse, null);
		}
		#endregion
	}
}
