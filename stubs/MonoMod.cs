// Stand-in for MonoMod (RuntimeDetour, Cil, Utils): hooks run for real on the stand-in game methods,
// and ILContext/ILCursor find and insert instructions in a Mono.Cecil method body. The stand-in
// holds none of the game's compiled code, so IL manipulators are only kept per method (ILHook.For)
// and run on bodies built elsewhere.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Mono.Cecil;
using Mono.Cecil.Cil;

namespace MonoMod.RuntimeDetour
{
    public class Hook
    {
        public Hook(MethodBase from, Delegate to) => HookEndpoint.Add(from, to);
    }

    public class ILHook
    {
        static readonly Dictionary<RuntimeMethodHandle, List<Cil.ILContext.Manipulator>> manipulators = new();

        public ILHook(MethodBase from, Cil.ILContext.Manipulator manipulator) => Add(from, manipulator);

        internal static void Add(MethodBase from, Cil.ILContext.Manipulator manipulator)
        {
            if (!manipulators.TryGetValue(from.MethodHandle, out var list)) manipulators[from.MethodHandle] = list = new();
            list.Add(manipulator);
        }

        internal static void Remove(MethodBase from, Cil.ILContext.Manipulator manipulator)
        {
            if (manipulators.TryGetValue(from.MethodHandle, out var list)) list.Remove(manipulator);
        }

        /// <summary>The manipulators kept for a method, in the order they were added.</summary>
        public static IReadOnlyList<Cil.ILContext.Manipulator> For(MethodBase method) =>
            manipulators.TryGetValue(method.MethodHandle, out var list) ? list.ToArray() : Array.Empty<Cil.ILContext.Manipulator>();
    }

    /// <summary>
    /// One chain of hooks per method, shared by On.* events and new Hook(...). A hooked stand-in
    /// method runs its hooks, the last added outermost, each handed an orig that runs the next,
    /// ending in the method's own plain body.
    /// </summary>
    public static class HookEndpoint
    {
        static readonly Dictionary<RuntimeMethodHandle, List<Delegate>> chains = new();

        public static MethodBase Method(Type type, string name) =>
            type.GetMethod(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly)
            ?? throw new MissingMethodException(type.FullName, name);

        public static void Add(MethodBase method, Delegate hook)
        {
            if (hook == null) return;
            if (!chains.TryGetValue(method.MethodHandle, out var list)) chains[method.MethodHandle] = list = new();
            list.Add(hook);
        }

        public static void Remove(MethodBase method, Delegate hook)
        {
            if (hook != null && chains.TryGetValue(method.MethodHandle, out var list)) list.Remove(hook);
        }

        /// <summary>
        /// Runs the method's hooks around body. args holds self (for an instance method) and the
        /// parameters; ref parameters changed by a hook are written back into args.
        /// </summary>
        public static object Run(MethodBase method, Func<object[], object> body, params object[] args)
        {
            if (!chains.TryGetValue(method.MethodHandle, out var list) || list.Count == 0) return body(args);
            Delegate[] hooks = list.ToArray();
            return Invoke(hooks, hooks.Length - 1, body, args);
        }

        static object Invoke(Delegate[] hooks, int level, Func<object[], object> body, object[] args)
        {
            if (level < 0) return body(args);
            Delegate hook = hooks[level];
            Type origType = hook.GetType().GetMethod("Invoke").GetParameters()[0].ParameterType;
            Delegate orig = MakeDelegate(origType, a => Invoke(hooks, level - 1, body, a));
            object[] all = new object[args.Length + 1];
            all[0] = orig;
            Array.Copy(args, 0, all, 1, args.Length);
            object result;
            try { result = hook.DynamicInvoke(all); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
            Array.Copy(all, 1, args, 0, args.Length);
            return result;
        }

        static readonly Dictionary<Type, Func<Func<object[], object>, Delegate>> origFactories = new();

        /// <summary>A delegate of the given type whose call packs its arguments and runs next.</summary>
        static Delegate MakeDelegate(Type delegateType, Func<object[], object> next)
        {
            if (!origFactories.TryGetValue(delegateType, out var factory)) origFactories[delegateType] = factory = CompileFactory(delegateType);
            return factory(next);
        }

        /// <summary>Compiled once per delegate type: next => (args...) => next(args), ref arguments written back.</summary>
        static Func<Func<object[], object>, Delegate> CompileFactory(Type delegateType)
        {
            MethodInfo invoke = delegateType.GetMethod("Invoke");
            ParameterExpression next = Expression.Parameter(typeof(Func<object[], object>), "next");
            ParameterExpression[] ps = invoke.GetParameters().Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();
            ParameterExpression arr = Expression.Variable(typeof(object[]), "args");
            ParameterExpression result = Expression.Variable(typeof(object), "result");
            var body = new List<Expression>
            {
                Expression.Assign(arr, Expression.NewArrayInit(typeof(object), ps.Select(p => Expression.Convert(p, typeof(object))))),
                Expression.Assign(result, Expression.Invoke(next, arr))
            };
            for (int i = 0; i < ps.Length; i++)
            {
                if (ps[i].IsByRef) body.Add(Expression.Assign(ps[i], Expression.Convert(Expression.ArrayIndex(arr, Expression.Constant(i)), ps[i].Type)));
            }
            body.Add(invoke.ReturnType == typeof(void) ? Expression.Empty() : Expression.Convert(result, invoke.ReturnType));
            LambdaExpression orig = Expression.Lambda(delegateType, Expression.Block(new[] { arr, result }, body), ps);
            return Expression.Lambda<Func<Func<object[], object>, Delegate>>(Expression.Convert(orig, typeof(Delegate)), next).Compile();
        }
    }
}

namespace MonoMod.Utils
{
    public static class Extensions
    {
        public static bool Is(this MemberReference member, Type type, string name) =>
            member != null && member.Name == name && member.DeclaringType?.FullName == type.FullName.Replace('+', '/');
    }
}

namespace MonoMod.Cil
{
    using MonoMod.Utils;

    public enum MoveType { Before, AfterLabel, After }

    public class ILLabel
    {
        public Instruction Target;
    }

    public class ILContext
    {
        public delegate void Manipulator(ILContext il);

        public ILContext(MethodDefinition method) => Method = method;

        public MethodDefinition Method { get; }
        public Mono.Collections.Generic.Collection<Instruction> Instrs => Method.Body.Instructions;

        public ILLabel DefineLabel() => new ILLabel();
    }

    public class ILCursor
    {
        enum SearchTarget { None, Next, Prev }

        readonly ILContext context;
        SearchTarget searchTarget;
        bool afterLabels;
        int index;

        public ILCursor(ILContext context) => this.context = context;

        public int Index
        {
            get => index;
            set { index = value; afterLabels = false; }
        }

        Mono.Collections.Generic.Collection<Instruction> Instrs => context.Instrs;
        public Instruction Next => index < Instrs.Count ? Instrs[index] : null;
        public Instruction Prev => index > 0 ? Instrs[index - 1] : null;

        public ILLabel DefineLabel() => context.DefineLabel();

        public void MoveAfterLabels() => afterLabels = true;

        public bool TryGotoNext(params Func<Instruction, bool>[] predicates) => TryGotoNext(MoveType.Before, predicates);

        public bool TryGotoNext(MoveType moveType, params Func<Instruction, bool>[] predicates)
        {
            for (int i = index + (searchTarget == SearchTarget.Next ? 1 : 0); i + predicates.Length <= Instrs.Count; i++)
            {
                if (MatchesAt(i, predicates)) { Goto(i, moveType, predicates.Length); return true; }
            }
            return false;
        }

        public bool TryGotoPrev(params Func<Instruction, bool>[] predicates) => TryGotoPrev(MoveType.Before, predicates);

        public bool TryGotoPrev(MoveType moveType, params Func<Instruction, bool>[] predicates)
        {
            int i = index - 1 - (searchTarget == SearchTarget.Prev ? 1 : 0);
            for (i = Math.Min(i, Instrs.Count - predicates.Length); i >= 0; i--)
            {
                if (MatchesAt(i, predicates)) { Goto(i, moveType, predicates.Length); return true; }
            }
            return false;
        }

        bool MatchesAt(int i, Func<Instruction, bool>[] predicates)
        {
            for (int j = 0; j < predicates.Length; j++)
            {
                if (!predicates[j](Instrs[i + j])) return false;
            }
            return true;
        }

        void Goto(int i, MoveType moveType, int length)
        {
            Index = moveType == MoveType.After ? i + length : i;
            afterLabels = moveType == MoveType.AfterLabel;
            searchTarget = moveType == MoveType.After ? SearchTarget.Prev : SearchTarget.Next;
        }

        ILCursor Insert(Instruction instruction)
        {
            Instruction next = Next;
            // When MoveAfterLabels is set, only instructions whose operand is exactly next are
            // retargeted to the new instruction. A switch's target array and exception handler
            // bounds keep pointing at next, whereas MonoMod moves every label aimed at Next.
            if (afterLabels && next != null)
            {
                foreach (Instruction other in Instrs)
                {
                    if (other.Operand == next) other.Operand = instruction;
                }
            }
            Instrs.Insert(index, instruction);
            index++;
            afterLabels = false;
            return this;
        }

        public ILCursor Emit(OpCode opcode) => Insert(Instruction.Create(opcode));
        public ILCursor Emit(OpCode opcode, Instruction target) => Insert(Instruction.Create(opcode, target));
        /// <summary>
        /// The label's Target is read once, when the branch is emitted. A label from DefineLabel
        /// with no Target yet gives a branch to null, whereas MonoMod keeps the ILLabel as the
        /// operand and resolves it later.
        /// </summary>
        public ILCursor Emit(OpCode opcode, ILLabel label) => Insert(Instruction.Create(opcode, label.Target));

        /// <summary>An int operand names a local for the *loc* opcodes and an argument for the *arg* ones.</summary>
        public ILCursor Emit(OpCode opcode, int operand)
        {
            MethodDefinition method = context.Method;
            if (opcode.OperandType == OperandType.InlineVar || opcode.OperandType == OperandType.ShortInlineVar)
                return Insert(Instruction.Create(opcode, method.Body.Variables[operand]));
            if (opcode.OperandType == OperandType.InlineArg || opcode.OperandType == OperandType.ShortInlineArg)
            {
                ParameterDefinition parameter = method.HasThis
                    ? (operand == 0 ? method.Body.ThisParameter : method.Parameters[operand - 1])
                    : method.Parameters[operand];
                return Insert(Instruction.Create(opcode, parameter));
            }
            return Insert(Instruction.Create(opcode, operand));
        }

        /// <summary>Inserts a call of the delegate; the call instruction's operand is the delegate itself.</summary>
        public ILCursor EmitDelegate<T>(T del) where T : Delegate
        {
            // MonoMod emits a call to a method reference that invokes the delegate. Here the Call
            // instruction holds the Delegate object itself, which a Cecil method body can't write
            // out as a real operand.
            Instruction call = Instruction.Create(OpCodes.Nop);
            call.OpCode = OpCodes.Call;
            call.Operand = del;
            return Insert(call);
        }
    }

    public static class ILPatternMatchingExt
    {
        static bool Is(Instruction i, params OpCode[] codes) => codes.Contains(i.OpCode);

        static bool Branch(Instruction i, out ILLabel label, params OpCode[] codes)
        {
            label = Is(i, codes) ? new ILLabel { Target = (Instruction)i.Operand } : null;
            return label != null;
        }

        public static bool MatchBneUn(this Instruction i, out ILLabel label) => Branch(i, out label, OpCodes.Bne_Un, OpCodes.Bne_Un_S);
        public static bool MatchBlt(this Instruction i, out ILLabel label) => Branch(i, out label, OpCodes.Blt, OpCodes.Blt_S);
        public static bool MatchBr(this Instruction i, out ILLabel label) => Branch(i, out label, OpCodes.Br, OpCodes.Br_S);
        public static bool MatchBrtrue(this Instruction i, out ILLabel label) => Branch(i, out label, OpCodes.Brtrue, OpCodes.Brtrue_S);

        public static bool MatchLdcI4(this Instruction i, int value)
        {
            int? v = i.OpCode.Code switch
            {
                Code.Ldc_I4 => (int)i.Operand,
                Code.Ldc_I4_S => (sbyte)i.Operand,
                Code.Ldc_I4_M1 => -1,
                >= Code.Ldc_I4_0 and <= Code.Ldc_I4_8 => i.OpCode.Code - Code.Ldc_I4_0,
                _ => null
            };
            return v == value;
        }

        public static bool MatchLdcR4(this Instruction i, float value) => i.OpCode == OpCodes.Ldc_R4 && (float)i.Operand == value;
        public static bool MatchLdstr(this Instruction i, string value) => i.OpCode == OpCodes.Ldstr && (string)i.Operand == value;
        public static bool MatchAdd(this Instruction i) => i.OpCode == OpCodes.Add;
        public static bool MatchConvI1(this Instruction i) => i.OpCode == OpCodes.Conv_I1;
        public static bool MatchLdelemRef(this Instruction i) => i.OpCode == OpCodes.Ldelem_Ref;

        static int? Local(Instruction i, Code first, Code shortForm, Code longForm)
        {
            if (i.OpCode.Code >= first && i.OpCode.Code <= first + 3) return i.OpCode.Code - first;
            if (i.OpCode.Code == shortForm || i.OpCode.Code == longForm) return ((VariableDefinition)i.Operand).Index;
            return null;
        }

        public static bool MatchStloc(this Instruction i, out int index) => (index = Local(i, Code.Stloc_0, Code.Stloc_S, Code.Stloc) ?? -1) >= 0;
        public static bool MatchStloc(this Instruction i, int index) => MatchStloc(i, out int found) && found == index;
        public static bool MatchLdloc(this Instruction i, out int index) => (index = Local(i, Code.Ldloc_0, Code.Ldloc_S, Code.Ldloc) ?? -1) >= 0;

        public static bool MatchLdloca(this Instruction i, out int index)
        {
            index = Is(i, OpCodes.Ldloca, OpCodes.Ldloca_S) ? ((VariableDefinition)i.Operand).Index : -1;
            return index >= 0;
        }

        public static bool MatchLdarg(this Instruction i, out int index)
        {
            if (i.OpCode.Code >= Code.Ldarg_0 && i.OpCode.Code <= Code.Ldarg_3) index = i.OpCode.Code - Code.Ldarg_0;
            else if (Is(i, OpCodes.Ldarg, OpCodes.Ldarg_S)) index = ((ParameterDefinition)i.Operand).Sequence;
            else index = -1;
            return index >= 0;
        }

        public static bool MatchLdarg(this Instruction i, int index) => MatchLdarg(i, out int found) && found == index;

        static bool Operand<T>(Instruction i, out T operand, params OpCode[] codes) where T : class
        {
            operand = Is(i, codes) ? i.Operand as T : null;
            return operand != null;
        }

        public static bool MatchCall(this Instruction i, out MethodReference method) => Operand(i, out method, OpCodes.Call);
        public static bool MatchCallvirt(this Instruction i, out MethodReference method) => Operand(i, out method, OpCodes.Callvirt);
        public static bool MatchNewobj(this Instruction i, out MethodReference method) => Operand(i, out method, OpCodes.Newobj);
        public static bool MatchLdsfld(this Instruction i, out FieldReference field) => Operand(i, out field, OpCodes.Ldsfld);
        public static bool MatchLdflda(this Instruction i, out FieldReference field) => Operand(i, out field, OpCodes.Ldflda);

        public static bool MatchCall(this Instruction i, Type type, string name) => MatchCall(i, out var m) && m.Is(type, name);
        public static bool MatchCall<T>(this Instruction i, string name) => MatchCall(i, typeof(T), name);
        public static bool MatchCallvirt(this Instruction i, Type type, string name) => MatchCallvirt(i, out var m) && m.Is(type, name);
        public static bool MatchCallvirt<T>(this Instruction i, string name) => MatchCallvirt(i, typeof(T), name);
        public static bool MatchNewobj<T>(this Instruction i) => MatchNewobj(i, out var m) && m.Is(typeof(T), ".ctor");
        public static bool MatchLdsfld(this Instruction i, Type type, string name) => MatchLdsfld(i, out var f) && f.Is(type, name);
        public static bool MatchLdfld(this Instruction i, Type type, string name) => Operand(i, out FieldReference f, OpCodes.Ldfld) && f.Is(type, name);
        public static bool MatchStfld(this Instruction i, Type type, string name) => Operand(i, out FieldReference f, OpCodes.Stfld) && f.Is(type, name);
        public static bool MatchStfld<T>(this Instruction i, string name) => MatchStfld(i, typeof(T), name);
    }
}
