// Stand-in for BehaviorDesigner (Opsive Behavior Designer): the BehaviorTree component, ticking a tree read from a JSON asset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using BehaviorDesigner.Runtime.Tasks;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    // Tree asset: Resources/<treePath>.json = { "variables": { "name": value }, "root": { "type": "Selector", "fields": { "field": value | { "var": "name" } }, "children": [ ... ] } }
    public class BehaviorTree : MonoBehaviour
    {
        [SerializeField] private string treePath;
        public bool startWhenEnabled = true;
        public bool restartWhenComplete = true;

        private readonly Dictionary<string, SharedVariable> variables = new Dictionary<string, SharedVariable>();
        private JObject initialValues;
        private Task root;
        private bool isRunning;

        public string TreePath
        {
            get => treePath;
            set => treePath = value;
        }

        public Task RootTask => root;
        public bool IsRunning => isRunning;

        private void Start()
        {
            if (startWhenEnabled)
            {
                EnableBehavior();
            }
        }

        /// <summary>
        /// Builds the tree once, on first enable, from a JSON file under the Resources root folder;
        /// Behavior Designer instead builds it from behavior data serialized with the component or
        /// an external behavior asset.
        /// </summary>
        public void EnableBehavior()
        {
            if (root == null)
            {
                var json = JObject.Parse(File.ReadAllText(Path.Combine(Resources.Root, treePath + ".json")));
                initialValues = json["variables"] as JObject;
                root = CreateTask((JObject)(json["root"] ?? json));
                root.Init(this);
            }
            isRunning = true;
        }

        /// <summary>
        /// Always aborts the tree; the real DisableBehavior also has an overload taking a pause
        /// flag, which this stub lacks.
        /// </summary>
        public void DisableBehavior()
        {
            root?.Abort();
            isRunning = false;
        }

        private void Update()
        {
            if (!isRunning)
            {
                return;
            }
            // The tree is ticked from this component's own Update, where Behavior Designer ticks
            // trees centrally through its BehaviorManager.
            if (root.Run() != TaskStatus.Running && !restartWhenComplete)
            {
                isRunning = false;
            }
        }

        public SharedVariable GetVariable(string name)
        {
            return variables.TryGetValue(name, out var variable) ? variable : null;
        }

        public void SetVariable(string name, SharedVariable item)
        {
            if (variables.TryGetValue(name, out var variable))
            {
                variable.SetValue(item.GetValue());
                return;
            }
            item.Name = name;
            variables[name] = item;
        }

        private Task CreateTask(JObject node)
        {
            var task = (Task)Activator.CreateInstance(FindTaskType((string)node["type"]));
            var fields = node["fields"] as JObject;
            foreach (var field in AllFields(task.GetType()))
            {
                var token = fields?[field.Name];
                if (token != null)
                {
                    field.SetValue(task, ReadValue(token, field.FieldType));
                }
                else if (typeof(SharedVariable).IsAssignableFrom(field.FieldType) && field.GetValue(task) == null)
                {
                    field.SetValue(task, Activator.CreateInstance(field.FieldType));
                }
            }
            if (task is ParentTask parent && node["children"] is JArray children)
            {
                parent.children = children.Select(child => CreateTask((JObject)child)).ToList();
            }
            return task;
        }

        private object ReadValue(JToken token, Type type)
        {
            if (!typeof(SharedVariable).IsAssignableFrom(type))
            {
                return Convert(token, type);
            }
            if (token is JObject reference && reference["var"] != null)
            {
                var name = (string)reference["var"];
                if (!variables.TryGetValue(name, out var shared))
                {
                    shared = (SharedVariable)Activator.CreateInstance(type);
                    shared.Name = name;
                    var initial = initialValues?[name];
                    if (initial != null)
                    {
                        shared.SetValue(Convert(initial, shared.ValueType));
                    }
                    variables[name] = shared;
                }
                return shared;
            }
            var local = (SharedVariable)Activator.CreateInstance(type);
            local.SetValue(Convert(token, local.ValueType));
            return local;
        }

        private static object Convert(JToken token, Type type)
        {
            if (token.Type == JTokenType.Null)
            {
                return null;
            }
            if (type == typeof(Vector3) && token is JArray array)
            {
                return new Vector3((float)array[0], (float)array[1], (float)array[2]);
            }
            return token.ToObject(type);
        }

        private static IEnumerable<FieldInfo> AllFields(Type type)
        {
            for (; type != null && type != typeof(object); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsPublic || typeof(SharedVariable).IsAssignableFrom(field.FieldType))
                    {
                        yield return field;
                    }
                }
            }
        }

        private static readonly Dictionary<string, Type> taskTypes = new Dictionary<string, Type>();

        private static Type FindTaskType(string name)
        {
            if (!taskTypes.TryGetValue(name, out var type))
            {
                type = AppDomain.CurrentDomain.GetAssemblies()
                    .SelectMany(assembly =>
                    {
                        try { return assembly.GetTypes(); }
                        catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
                    })
                    .FirstOrDefault(t => typeof(Task).IsAssignableFrom(t) && !t.IsAbstract && (t.FullName == name || t.Name == name))
                    ?? throw new ArgumentException($"Unknown task type [{name}]");
                taskTypes[name] = type;
            }
            return type;
        }
    }
}
