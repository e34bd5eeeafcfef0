/*
 * Describes one task by name, period and task type for the testbench meta-info interface, with the
 * values set once in the constructor and only read afterward.
 */
using ASAM.XIL.Interfaces.Testbench.Common.MetaInfo;
using ASAM.XIL.Interfaces.Testbench.Common.MetaInfo.Enum;

namespace ASAM.XIL.Implementation.VeriStand.TestBench.Common.MetaInfo
{
    public class TaskInfo : ITaskInfo
    {
        public TaskInfo(string name, double period, TaskType type)
        {
            this.name = name;
            this.period = period;
            this.type = type;
        }
        public string Name
        {
            get { return this.name; }
        }

        public double Period
        {
            get { return this.period; }
        }

        public TaskType Type
        {
            get { return this.type; }
        }

        /// <summary>
        /// No member writes these fields after the constructor, so each instance keeps its initial
        /// values.
        /// </summary>
        private string name;
        private double period;
        private TaskType type;
    }
}
