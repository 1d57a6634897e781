/*
 * Generates random trade jobs from crafting recipes and market state. The constructor parses each
 * craftable object's step strings into edges from ingredient to product, then merges away every
 * node that has both parents and children, so each remaining edge links a source directly to an
 * end product. UpdateStoreState must run before GenerateNewJob: it fills the objective pool with
 * bought items whose graph parents are all sold, and the reward pool with sold resources.
 * GenerateNewJob draws objectives and rewards and sizes their counts so the objectives' value
 * comes close to the target.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class JobGenerator
{
    private readonly CraftGraph graph;

    /// <summary>
    /// Total value the objectives of a generated job aim for; it stays 0 until
    /// SetJobObjectiveValueTarget is called.
    /// </summary>
    private int objectiveValueTarget;

    private const string ArrowFormat = "{0} -> {1};";

    private Dictionary<string, int> CraftValue = new Dictionary<string, int>();

    private Dictionary<string, int> RecompensePotentielle = new Dictionary<string, int>();

    /// <summary>
    /// Share of the objectives' achieved value that is spread over the rewards and the XP.
    /// </summary>
    public float RecompenseMultipler = 0.8f;

    public int MaxQuestName = 19;

    /// <summary>
    /// Quest numbers already taken; GetQuestName skips them and expects them to be distinct.
    /// </summary>
    public List<int> JobNames = new List<int>();

    public JobGenerator(IEnumerable<CraftableObject> objects)
    {
        this.graph = CreateCraftGraph(objects.SelectMany(CreateRawCraftStep).SelectMany(ParseSteps));
        this.graph.WriteDotTo("CreatedGraph.dot");
        this.graph.Reversed().WriteDotTo("Reversedgraph.dot");
        // Merging runs before the cleanup, so the removals act on the merged graph.
        MergeInternalNodes(graph);
        CleanInput();
        this.graph.WriteDotTo("Mergegraph.dot");
    }

    void CleanInput()
    {
        // Removes only the dictionary keys; child lists of other nodes that point to these nodes
        // stay as they are.
        graph.Remove("smallrope");
        graph.Remove("rod");
        graph.Remove("piece");
        graph.Remove("head");
    }
    
    // Provide a new target from the exterior
    public void SetJobObjectiveValueTarget(int value)
    {
        this.objectiveValueTarget = value;
    }

    public void UpdateStoreState(IList<BuyingData> itemVendu, IList<BuyingData> itemAchete, IEnumerable<Job> CurrentJobs)
    {
        // ToDictionary throws if two sold entries share a name.
        var allItems = itemVendu.ToDictionary(bd => bd.name, bd => bd.isSold);

        // Calcul des enfant craftable
        var craftable = new Dictionary<string, bool>();
        foreach (var item in allItems)
        {
            // Graph keys are lower-case, so names are lowered and stripped of spaces before the
            // lookup.
            if (graph.TryGetValue(item.Key.Replace(" ", string.Empty).ToLower(), out var node) && node.childs != null)
            {
                foreach (var child in node.childs)
                {
                    if (craftable.ContainsKey(child.name))
                    {
                        // A child stays craftable only while every listed parent that leads to it
                        // is sold; one unsold parent turns it false for good.
                        craftable[child.name] &= item.Value;
                    }
                    else
                    {
                        craftable[child.name] = item.Value;
                    }
                }
            }
        }
        var craftableNames = craftable.Where(kv => kv.Value).Select(kv => kv.Key).ToList();

        RecompensePotentielle = ExtractValue(itemVendu, MarcketType.Ressource);
        // Names are compared in normalised form, but the pool keeps each item's original name as
        // its key.
        CraftValue = ExtractValue(itemAchete.Where(b => craftableNames.Contains(b.name.Replace(" ", string.Empty).ToLower())).ToList());
    }

    private Dictionary<string, int> ExtractValue(IEnumerable<BuyingData> buyableState, MarcketType? type = null)
    {
        if (type != null)
        {
            // A type filter also keeps only sold entries; without a type, every entry is kept.
            buyableState = buyableState.Where(bs => bs.isSold && bs.type == type);
        }

        return buyableState.ToDictionary(bs => bs.name, bs => bs.value);
    }

    public Job GenerateNewJob(int bonusPercent = 0)
    {
        // Random.Range on ints excludes the upper bound, so an empty pool gives 0, one entry gives
        // 1, and two or more give 1 or 2; rewards likewise reach 1 to 3 once three exist.
        var nombreObjectifs = UnityEngine.Random.Range(Math.Min(CraftValue.Count, 1), Math.Min(CraftValue.Count + 1, 3));
        var nombreRecompenses = UnityEngine.Random.Range(Math.Min(RecompensePotentielle.Count, 1), Math.Min(RecompensePotentielle.Count + 1, 4));

        var objs = GetRandom(nombreObjectifs, CraftValue.Keys);
        var recs = GetRandom(nombreRecompenses, RecompensePotentielle.Keys);

        var objValue = objectiveValueTarget;
        var recValue = 0;

        // The objectives array is built first, so recValue already holds the objectives' total
        // when the reward lambdas read it; rewards and XP then share recValue × 0.8 in
        // nombreRecompenses + 1 parts, with XP valued at 2 per unit.
        return new Job(0, GetQuestName(), string.Empty, objs.Select(obj => new SubJob(obj, CountForObject(objValue, nombreObjectifs, CraftValue[obj], ref recValue))).ToArray(),
            recs.Select(rec => new SubJob(rec, CountForObject(Mathf.RoundToInt(recValue * RecompenseMultipler), nombreRecompenses + 1, RecompensePotentielle[rec]))).ToArray(),
            new[] { new SubJob("XP", CountForObject((int)(recValue * RecompenseMultipler), nombreRecompenses + 1, 2)) },
            0);
    }

    private int CountForObject(int totalValue, int objectiveCount, int objectiveValue)
    {
        // The count is the value share divided by the unit value, rounded with halves to even and
        // at least 1; for example, a total of 96 in 2 shares at value 16 gives 3.
        return Math.Max((int)Math.Round((double)totalValue / objectiveCount / objectiveValue), 1);
    }

    private int CountForObject(int totalValue, int objectiveCount, int objectiveValue, ref int finalValue)
    {
        // For example, a target of 100 with 2 objectives at unit value 30 gives 100/2/30 ≈ 1.67,
        // which rounds to 2 and adds 60 to finalValue.
        var count = Math.Max((int)Math.Round((double)totalValue / objectiveCount / objectiveValue), 1);
        finalValue += (int)Math.Round((double)objectiveValue * count);
        return count;
    }

    string GetQuestName()
    {
        // Draws among the free numbers, then shifts past each used one in ascending order; with
        // {2, 5} used, a draw of 4 moves 4 ≥ 2 → 5, then 5 ≥ 5 → 6, so the name ends in _6.
        int number = UnityEngine.Random.Range(0, MaxQuestName - JobNames.Count);
        JobNames.Sort();
        foreach (int i in JobNames)
            if (number >= i)
                number++;
        return GameSystemScript.Instance.prisonID + "_" + number;
    }

    private static string[] GetRandom(int nb, IEnumerable<string> possibility)
    {
        return GetRandom(nb, possibility.ToList());
    }

    private static string[] GetRandom(int nb, IList<string> possibility)
    {
        var results = new string[nb];
        for (int i = 0; i < nb; i++)
        {
            // The range shrinks by i, and each collision bumps the index by one and restarts the
            // check, so at most i bumps keep it below Count; for example, in [a, b, c] with b
            // taken, a draw of 1 hits b and moves to c. Needs distinct entries and nb no larger
            // than Count.
            var number = UnityEngine.Random.Range(0, possibility.Count - i);
            // La seule maniere de ne pas avoir de double, c'est d'en avoir retourner moins, je pense
            for (int j = 0; j < i; j++)
            {
                if (possibility[number] == results[j])
                {
                    number++;
                    j = -1;
                }
            }

            results[i] = possibility[number];
        }
        return results;
    }

    private static CraftGraph CreateCraftGraph(IEnumerable<CraftStep> steps)
    {
        var graph = new CraftGraph();

        foreach (var step in steps)
        {
            // The edge runs from ingredient to product.
            graph.GetOrCreate(step.Craftable).AddChild(graph.GetOrCreate(step.Target));
        }

        return graph;
    }

    private static void MergeInternalNodes(CraftGraph steps)
    {
        // Get all non unique nodes
        // merge it with childs
        var toMerge = steps.Keys.ToList();
        // Keeps sinks, which have no children, and sources, which have no children in the reversed
        // graph and so no parents.
        var toKeep = steps.Leafs().Concat(steps.Reversed().Leafs()).Select(l => l.name).ToList();
        toMerge.RemoveAll(s => toKeep.Contains(s));

        foreach (var tm in toMerge)
        {
            steps.Merge(tm);
        }
    }

    public static void WriteDotGraphCraftable(IEnumerable<CraftableObject> CraftableObjects, string filename)
    {
    }

    /// <summary>
    /// Wraps the given arcs in a digraph block, one string per line.
    /// </summary>
    public static string[] DotGraph(IEnumerable<string> arcs)
    {
        const string DotStart = "digraph Craftable {";
        const string DotEnd = "}";
        var fileContent = new[] { DotStart }.Concat(arcs).Concat(new[] { DotEnd });
        return fileContent.ToArray();
    }

    private static IEnumerable<RawCraftStep> CreateRawCraftStep(CraftableObject co)
    {
        return co.Steps.Select(s => new RawCraftStep { Craftable = co, Step = s });
    }

    private static IEnumerable<CraftStep> ParseSteps(RawCraftStep rcs)
    {
        var from = rcs.Craftable.Name.ToLower();

        var splited = rcs.Step.Split(',');
        // The last comma field is the product by default; spawn steps take the second field
        // instead.
        var to = splited.Last().ToLower();
        
        var action = splited[0].ToLower();
        switch (action)
        {
            case "wit":
            case "collision":
            case "scrub":
                // These actions also add an edge from the second field as an extra ingredient,
                // next to the usual edge from the owning object.
                yield return new CraftStep { Craftable = splited[1].ToLower(), Target = to, Action = action };
                break;
            case "turnaround":
                // Turnaround adds an extra ingredient only when the fifth field is non-empty; a
                // step with fewer than five fields makes the index throw.
                if (splited[4] != string.Empty)
                {
                    yield return new CraftStep { Craftable = splited[4].ToLower(), Target = to, Action = action };
                }
                break;
            case "spawn":
                to = splited[1].ToLower();
                break;
        }

        yield return new CraftStep { Craftable = from, Target = to, Action = action };
    }

    private static string ToDotEdge(CraftStep cs)
    {
        return string.Format(ArrowFormat, cs.Craftable, cs.Target, cs.Action);
    }

    private struct RawCraftStep
    {
        public CraftableObject Craftable;
        public string Step;
    }

    private struct CraftStep
    {
        public string Action;
        public string Craftable;
        public string Target;
    }

    private class CraftGraph : Dictionary<string, CraftNode>
    {
        public CraftGraph()
        {
        }

        public CraftNode GetOrCreate(string name)
        {
            CraftNode res;
            if (!this.TryGetValue(name, out res))
            {
                res = new CraftNode(name);
                this.Add(name, res);
            }

            return res;
        }

        public CraftGraph Reversed()
        {
            var reversed = new CraftGraph();
            foreach (var kv in this)
            {
                var target = reversed.GetOrCreate(kv.Key);
                if (kv.Value.childs == null)
                    continue;

                foreach (var node in kv.Value.childs)
                {
                    reversed.GetOrCreate(node.name).AddChild(target);
                }
            }
            return reversed;
        }

        public IEnumerable<CraftNode> Leafs()
        {
            foreach (var elem in this)
            {
                if (elem.Value.childs == null)
                    yield return elem.Value;
            }
        }

        /// <summary>
        /// For example, with a -&gt; m and m -&gt; x, y, merging m gives a -&gt; x, y and removes
        /// m; Distinct drops x if a already pointed to it.
        /// </summary>
        internal void Merge(string rem)
        {
            if (!this.TryGetValue(rem, out var remNode))
            {
                return;
            }

            var childs = remNode.childs;

            foreach (var elem in this)
            {
                var neighb = elem.Value.childs;
                if (neighb != null && neighb.Contains(remNode))
                {
                    neighb.Remove(remNode);
                    neighb.AddRange(childs);
                    elem.Value.childs = neighb.Distinct().ToList();
                }
            }

            this.Remove(rem);
        }

        public IEnumerable<string> GenerateDot()
        {
            foreach (var elem in this)
            {
                if (elem.Value.childs == null)
                    continue;

                foreach (var child in elem.Value.childs)
                {
                    yield return string.Format("{0} -> {1}", elem.Key, child.name);
                }
            }
        }

        public void WriteDotTo(string filename)
        {
        }
    }

    private class CraftNode
    {
        public string name;
        /// <summary>
        /// Stays null until the first AddChild; Leafs and GenerateDot treat null as having no
        /// children.
        /// </summary>
        public List<CraftNode> childs;

        public CraftNode(string name)
        {
            this.name = name;
        }

        public void AddChild(CraftNode child)
        {
            if (this.childs == null)
            {
                this.childs = new List<CraftNode>();
            }
            else if (this.childs.Contains(child))
            {
                return;
            }

            this.childs.Add(child);
        }
    }
}
