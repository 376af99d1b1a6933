/*
 * Checks the import of a server export. Converted through the J2JConvertConfigs templates, the
 * export must load into the same house as house.json, and both are compared through a sorted text
 * description of each container. A second test builds a converter template by hand to show how
 * SaveRawStrig changes the output of an ImportHelper function, and that an array template is
 * refused. Load turns an input JSON string into a ProgramInput and then into a new DataContainer,
 * apart from the singleton.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using QuickConvert;
using QuickConvert.Json;
using UnityEngine;
using WiringAlgo_2_0._MainProgram;
using WiringAlgo_2_0.Domain.Data;
using WiringAlgo_2_0.Entity;
using WiringAlgo_2_0.Entity.WaterEntity;
using WiringAlgo_2_0.Import;
using WiringAlgo_2_0.Utility.Extension;
using Xunit;

namespace WiringAlgo_2_0.Tests
{
    /// <summary>
    /// J2: a server export converted through the templates.
    /// </summary>
    public class ServerImportTests
    {
        [Fact]
        public void ExportConvertsToTheSameHouse()
        {
            TestSetup.ResetSingletons();
            // ImportHelper is a singleton, so its head is set after the reset and before any
            // conversion.
            ImportHelper.Instance.SetHead(Path.Combine(AppContext.BaseDirectory, "J2JConvertConfigs") + "/");
            var fromExport = Load(ImportHelper.Instance.InitDataContainerFromJson(File.ReadAllText(TestSetup.ExamplePath("server-house.json"))));
            var fromHouse = Load(File.ReadAllText(TestSetup.ExamplePath("house.json")));

            // Comparing sorted line lists makes a failure show the first line that differs.
            Assert.Equal(Describe(fromHouse), Describe(fromExport));
        }

        [Fact]
        public void ConverterKeepsRawStringsParsesJsonAndRefusesArrays()
        {
            // GetEleTypeList is used twice, once with SaveRawStrig false and once with true, so
            // the two outputs for the same source can be compared.
            var template = "{\"Name\": " + Item("GetEntityName", true) + ", \"Types\": " + Item("GetEleTypeList", false)
                + ", \"TypesText\": " + Item("GetEleTypeList", true) + ", \"Weak\": " + Item("GetWeakTypes", false) + "}";
            var socket = "{\"name\": \"Socket\", \"coverage\": 400201}";

            var result = LitJson.JsonMapper.ToObject(new Converter().JsonToJson(new JsonToJsonConfig { ConvertStructure = template, OriStructure = socket }));

            Assert.Equal("Socket", result["Name"].ToString());
            // With SaveRawStrig false the output is parsed into JSON, giving an array whose first
            // item is 2.
            Assert.True(result["Types"].IsArray);
            Assert.Equal(2, (int)result["Types"][0]);
            // With SaveRawStrig true the same output stays the text [2].
            Assert.Equal("[2]", result["TypesText"].ToString());
            Assert.Equal("", result["Weak"].ToString());
            // A template whose root is an array makes JsonToJson throw; Assert.Throws needs the
            // exact type Exception.
            Assert.Throws<Exception>(() => new Converter().JsonToJson(new JsonToJsonConfig { ConvertStructure = "[" + template + "]", OriStructure = socket }));
        }

        /// <summary>
        /// Builds one template item that names the assembly, type and method to call, whether the
        /// type is static, and whether to keep the raw string.
        /// </summary>
        private static string Item(string function, bool raw)
        {
            return "{\"AssemblyName\": \"WiringAlgo_2_0\", \"ConvertFuncType\": \"WiringAlgo_2_0.Import.ImportHelper\", \"ConvertFuncName\": \""
                + function + "\", \"IsStaticClass\": false, \"SaveRawStrig\": " + (raw ? "true" : "false") + "}";
        }

        private static DataContainer Load(string inputJson)
        {
            var input = new ProgramInput();
            input.FromJson(inputJson);
            var container = new DataContainer();
            container.FromJsonData(input.DataContainerData);
            return container;
        }

        /// <summary>
        /// What both sources give alike: areas, walls, doors and end entities, in id order, with
        /// coordinates to the millimetre (windows are left out by the export's own mapping).
        /// </summary>
        private static List<string> Describe(DataContainer house)
        {
            // Rounding to three places compares coordinates to the millimetre, so small float
            // differences from conversion do not fail the test.
            Func<Vector3, string> mm = v => $"{Math.Round(v.x, 3)}/{Math.Round(v.y, 3)}/{Math.Round(v.z, 3)}";
            // Empty or null id entries are dropped before joining, so blanks in one source do not
            // count as a difference.
            Func<IEnumerable<string>, string> ids = list => string.Join(",", list.Where(id => !id.IsEmptyOrNull()));
            var lines = new List<string>();
            lines.AddRange(house.AllAreas.Select(a => $"{a.Id} {a.Type} {a.WhatArea} {string.Join(";", a.Points.Select(mm))} {ids(a.WallSegmentsAroundIds)} {a.TileYHeight}"));
            lines.AddRange(house.AllSegments.Select(w => $"{w.Id} {mm(w.WallStartPoint)} {mm(w.WallEndPoint)} {w.Thickness} {w.OnWallLeftAreaId} {w.OnWallRightAreaId} {w.IsConnectWall} {ids(w.OnWallLeftEndEntitiesId)} {ids(w.OnWallRightEndEntitiesId)}"));
            lines.AddRange(house.AllStructureEntities.OfType<Door>().Select(d => $"{d.Id} {mm(d.Position)} {mm(d.Center)} {d.OnWallId} {d.DoorWidth} {d.DoorHeight}"));
            // The class name is part of each line, so an entity loaded as a different type shows
            // as a difference.
            lines.AddRange(house.AllEndEntities.Select(e => $"{e.GetType().Name} {e.Id} {mm(e.Position)} {e.OnWallId} {e.InAreaId} {mm(e.ForwardDir)} {mm(e.DownDir)} "
                + (e is BaseBox box ? $"{string.Join(",", box.ThisType)} {box.Power} {box.ModelWidth} {box.LightGroupId ?? ""} {ids(box.ControlLightGroupId)} {ids(box.SwitchGroupId)}" : "")
                + (e is WaterEntityBase water ? mm(water.PipeInterfacePoint) : "")
                + (e is ColdWaterSupplyer supply ? $" {supply.PipeR}" : "")));
            // The ordinal sort puts lines in id order regardless of container order or culture.
            lines.Sort(StringComparer.Ordinal);
            return lines;
        }
    }
}
