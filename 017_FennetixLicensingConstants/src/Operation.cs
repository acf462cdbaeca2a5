/*
 * Operation forms a tree of platform elements, each holding its child operations. Static helpers
 * build these trees from XML and flatten them, from modules or from nodes, into lists.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;

namespace Fennetix.Licensing.Constants {
    public class Operation : PlatformElement {

        /// <summary>
        /// The parameterless constructor leaves Operations null, so the GetAllOperations traversal
        /// throws on such a node until Operations is assigned.
        /// </summary>
        public Operation() : base() { }
        public Operation(XElement element) : base(element) { }



        private ReadOnlyCollection<Operation> _children;
        public ReadOnlyCollection<Operation> Operations {
            get {
                return this._children;
            }

            set {
                CheckIfSealed();
                this._children = value;
            }
        }

        /// <summary>
        /// Only direct Operation children are read at each level, with recursion for deeper ones.
        /// An element without Operation children yields an empty collection, so leaves never have
        /// null Operations.
        /// </summary>
        public static ReadOnlyCollection<Operation> GetOperationTrees(XElement xOpParent) {
            var operations = new List<Operation>();
            foreach (var xOp in xOpParent.Elements("Operation")) {
                var op = new Operation(xOp);
                operations.Add(op);
                op.Operations = GetOperationTrees(xOp);
            }
            return new ReadOnlyCollection<Operation>(operations);
        }

        public static List<Operation> GetAllOperations(Module module) {
            return GetAllOperations(module.Operations);
        }
        public static List<Operation> GetAllOperations(IEnumerable<Module> modules) {
            return GetAllOperations(from m in modules from o in m.Operations select o);
        }
        public static List<Operation> GetAllOperations(Operation opNode) {
            return GetAllOperations(new[] { opNode });
        }
        public static List<Operation> GetAllOperations(IEnumerable<Operation> rootOpNodes) {
            var collector = new List<Operation>();
            foreach (var op in rootOpNodes) {
                GetAllOperations(op, collector);
            }
            return collector;
        }

        /// <summary>
        /// Pre-order: each node is added before its children. For A with children B (which has
        /// child C) and D, the list reads A, B, C, D.
        /// </summary>
        public static void GetAllOperations(Operation opNode, IList<Operation> collector) {
            collector.Add(opNode);
            foreach (var child in opNode.Operations) {
                GetAllOperations(child, collector);
            }
        }


        /// <summary>
        /// Returns only each module's top-level operations, without their descendants.
        /// </summary>
        public static List<Operation> GetRootOperations(IEnumerable<Module> modules) {
            return (from m in modules from o in m.Operations select o).ToList();
        }
    }
}
