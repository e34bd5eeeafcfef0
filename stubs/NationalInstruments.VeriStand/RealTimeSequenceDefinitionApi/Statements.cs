// Stand-in for NI VeriStand's real-time sequence object model: statements, expressions and the blocks holding them.
using System.Collections.Generic;

namespace NationalInstruments.VeriStand.RealTimeSequenceDefinitionApi
{
    public abstract class Statement
    {
        public static explicit operator Statement(string expression)
        {
            return new Expression(expression);
        }
    }

    public class Expression : Statement
    {
        public Expression(string expression)
        {
            ExpressionString = expression;
        }

        public string ExpressionString { get; set; }

        public override string ToString()
        {
            return ExpressionString;
        }

        public static implicit operator Expression(string expression)
        {
            return new Expression(expression);
        }
    }

    public class Block
    {
        public List<Statement> Statements { get; } = new List<Statement>();

        public void AddStatement(Statement statement)
        {
            Statements.Add(statement);
        }
    }

    public class IfElse : Statement
    {
        public IfElse(string testExpression)
        {
            TestExpression = testExpression;
        }

        public string TestExpression { get; }

        public Block IfTrue { get; } = new Block();

        public Block IfFalse { get; } = new Block();
    }

    public class WhileLoop : Statement
    {
        public WhileLoop(string testExpression, bool autoYield)
        {
            TestExpression = testExpression;
            AutoYield = autoYield;
        }

        public string TestExpression { get; }

        public bool AutoYield { get; }

        public Block Body { get; } = new Block();
    }

    public class ForLoop : Statement
    {
        /// <summary>
        /// This stub's empty constructor drops the index name, the iteration count and the
        /// auto-yield flag, while VeriStand's ForLoop keeps them as properties.
        /// </summary>
        public ForLoop(string indexName, string iterations, bool autoYield)
        {
        }
    }

    public class Multitask : Statement
    {
        /// <summary>
        /// AddTask discards the task in this stub, unlike VeriStand's Multitask, which holds its
        /// tasks.
        /// </summary>
        public void AddTask(Task task)
        {
        }
    }

    public class Task
    {
        public Task(string taskName)
        {
            TaskName = taskName;
        }

        public string TaskName { get; }

        public Block Body { get; } = new Block();

        public void AddStatement(Statement statement)
        {
            Body.AddStatement(statement);
        }
    }

    public class StopTask : Statement
    {
        public StopTask(string taskName)
        {
        }
    }

    public class Yield : Statement
    {
    }
}
