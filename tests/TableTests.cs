using System.Collections.Generic;
using ECS.Systems;
using Main.Galmeno.Application.Model.Behaviour;
using Plugins.Spaghetti.GalreVik.TinyECS.Entities;
using Plugins.Spaghetti.GalreVik.TinyECS.Systems;
using UnityEngine;
using Xunit;
using Zenject;

namespace Galmeno.Tests
{
	// J44: the entity systems run by EntityComponentSystem, bound as ProjectInstaller binds them.
	// (J15-J17 wait for the table chain: Table, TableSeat and the spawners need InstanceManager and LifecycleManager.)
	public class TableTests
	{
		class Probe : EntitySystem, IRead, IExecuteReactive, IWrite
		{
			readonly string name;
			readonly List<string> log;
			public bool Trigger;
			public Probe(string name, List<string> log, ExecutionOrder order) : base(order) { this.name = name; this.log = log; }
			public void Read() => log.Add(name + ":read");
			public bool TriggeredExecute() => Trigger;
			public void ExecuteReactive() => log.Add(name + ":execute");
			public void Write() => log.Add(name + ":write");
		}

		static DiContainer Run(System.Action<DiContainer> bind)
		{
			EngineLoop.Attach();
			var project = new GameObject("ProjectContext").AddComponent<ProjectContext>();
			project.InstallMethods.Add(c =>
			{
				c.BindInterfacesAndSelfTo<EntityComponentSystem>().AsSingle().NonLazy();
				c.Bind<EntitySystem>().To<NoopSystem>().FromResolve();
				c.BindInterfacesAndSelfTo<NoopSystem>().AsSingle();
				bind(c);
			});
			project.Run();
			return project.Container;
		}

		[Fact]
		public void FetchItemSystemFollowsTheItemsOfTheEntities()
		{
			var container = Run(c =>
			{
				c.Bind<EntitySystem>().To<FetchItemSystem>().FromResolve();
				c.BindInterfacesAndSelfTo<FetchItemSystem>().AsSingle();
			});
			var fetch = container.Resolve<FetchItemSystem>();
			var item = new GameObject("Chair").AddComponent<Item>();
			var entity = Entity.Create();
			entity.SetComponent(item);
			Assert.DoesNotContain(item, fetch.Items);

			EngineLoop.RunFrame();
			Assert.Contains(item, fetch.Items);

			entity.Destroy();
			var other = new GameObject("Table").AddComponent<Item>();
			Entity.Create().SetComponent(other);
			EngineLoop.RunFrame();
			Assert.Contains(other, fetch.Items);
		}

		[Fact]
		public void PhasesRunInTurnLowerOrdersFirstReactiveStepsOnlyWhenTriggered()
		{
			var log = new List<string>();
			var a = new Probe("a", log, new ExecutionOrder { Read = 1, Write = 0 }) { Trigger = true };
			var b = new Probe("b", log, new ExecutionOrder { Read = 0, Write = 1 });
			Run(c =>
			{
				c.Bind<EntitySystem>().FromInstance(a);
				c.Bind<EntitySystem>().FromInstance(b);
			});

			EngineLoop.RunFrame();

			Assert.Equal(new[] { "b:read", "a:read", "a:execute", "a:write", "b:write" }, log);
		}
	}
}
