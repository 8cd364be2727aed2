#!/usr/bin/env python3
"""Stand-in for the warehouse server, which is not here (Python 3, standard library only).

One TCP port serves both of the program's protocols, told apart by a connection's first bytes:
"GET ", "POST" and "DELE" start the HTTP API (v1.DataFetcher, base /api/v1/); anything else is
the framed protocol of Old.Client (a 4-byte little-endian length, then a .NET BinaryWriter
string holding the JSON of a Request or Response). The data live in memory, seeded at start,
and every answer is computed from them.

    python3 stubs/server.py [port]        (default 11004, on 127.0.0.1)
"""
import base64
import json
import socket
import socketserver
import struct
import sys
import threading
import urllib.parse
import uuid

LOCK = threading.RLock()
EMPTY_GUID = "00000000-0000-0000-0000-000000000000"
USERS = {"оператор": "1234", "sklad": "sklad"}

# Old.Operation, Old.RESULT, Old.TaskType, Old.TaskStatus, v1.TaskStatus, v1.OperationResult
PRINT_LABEL, LOGIN, TASK_LIST, TASK_BY_NUMBER = 3, 4, 5, 6
EW_EXECUTE, OFFERING_BARCODES, SAVE_OFFERING_BARCODES = 11, 14, 15
ERROR, OK, EMPTY = 0, 1, 2
EXECUTING_WAITING, SHIPMENT = 1, 2
IN_PLAN, IN_WORK, PART_DONE, DONE = 1, 3, 5, 6
STS_UNDEFINED, STS_IN_PLAN, STS_IN_WORK, STS_PART_DONE, STS_DONE, STS_CLOSED = 0, 1, 3, 5, 6, 7
RES_OK, RES_ERROR = 0, 2

CUSTOMERS = ["ООО Ромашка", "ИП Иванов", "ООО Вектор", "АО Северный ветер", "ООО Лето"]
NAMES = ["Молоко 3,2%", "Кефир 1%", "Сыр Российский", "Масло сливочное", "Хлеб ржаной",
         "Гречка", "Рис круглый", "Сахар", "Соль", "Чай чёрный", "Кофе молотый", "Печенье",
         "Макароны", "Мука", "Яйцо С1", "Сок яблочный", "Вода 1,5 л", "Шоколад", "Конфеты",
         "Подсолнечное масло"]


def ean13(body12):
    total = sum(int(d) * (3 if i % 2 else 1) for i, d in enumerate(body12))
    return body12 + str((10 - total % 10) % 10)


def new_id():
    return str(uuid.uuid4())


# ---------------------------------------------------------------- seed data
PRODUCTS = {}      # id -> product with its barcodes, shared by both protocols
SLOTS = {}         # id -> slot: bucket, storage or customer, with its contents
OLD_TASKS = []     # tasks of the framed protocol
TASKS = []         # picking tasks of the HTTP API


def seed():
    for n in range(1, 41):
        pid = "P%03d" % n
        barcodes = [{"ID": new_id(), "Code": ean13("46%010d" % (n * 7919)), "Quantifier": 1.0,
                     "Weight": 0.0, "NoChange": "1" if n % 4 == 0 else "0", "Copies": 0}]
        if n % 3 == 0:
            barcodes.append({"ID": new_id(), "Code": ean13("47%010d" % (n * 104729)), "Quantifier": 6.0,
                             "Weight": 0.0, "NoChange": "0", "Copies": 0})
        PRODUCTS[pid] = {"ID": pid, "Index": str(1000 + n), "Name": "%s №%d" % (NAMES[n % len(NAMES)], n),
                         "Unit": "кг" if n % 5 == 0 else "шт", "Cost": 10.0 + n * 2.5, "Barcodes": barcodes}
    shared = ean13("200000000001")  # one barcode on two goods
    for pid in ("P001", "P002"):
        PRODUCTS[pid]["Barcodes"].append({"ID": new_id(), "Code": shared, "Quantifier": 1.0, "Weight": 0.0,
                                          "NoChange": "0", "Copies": 0})

    for i in range(1, 6):
        add_slot("B%02d" % i, "bucket")
    storage = [add_slot("A-%02d-%02d" % (row, cell), "storage") for row in range(1, 5) for cell in range(1, 6)]
    for n, pid in enumerate(sorted(PRODUCTS)):
        storage[n % len(storage)]["contents"][pid] = 30.0
        storage[(n + 7) % len(storage)]["contents"][pid] = 20.0
    for i in range(1, 7):
        add_slot("C-%02d" % i, "customer")

    for i in range(1, 25):
        kind = EXECUTING_WAITING if i % 2 else SHIPMENT
        count = 15 if i == 1 else 3 + i % 4
        lines = []
        for k in range(count):
            pid = "P%03d" % ((i * 3 + k) % 40 + 1)
            quantity = float(2 + (i + k) % 5)
            executed = quantity if i % 4 == 0 else float(k % 2)
            lines.append({"offering": pid, "Quantity": quantity, "Executed": executed,
                          "OnSlot": min(1.0, quantity - executed)})
        OLD_TASKS.append({"ID": str(7000 + i), "Number": ("ОЖ-%04d" if kind == EXECUTING_WAITING else "ОТ-%04d") % i,
                          "Type": kind, "Status": [IN_PLAN, IN_WORK, PART_DONE, DONE][i % 4],
                          "Account": CUSTOMERS[i % len(CUSTOMERS)], "SupplierSF": "СФ-%d" % (100 + i),
                          "lines": lines})

    for i in range(1, 15):
        lines = [{"ID": "P%03d" % ((i * 5 + k) % 40 + 1), "InTask": float(1 + (i + k) % 4),
                  "OnBucketSlot": 0.0, "Prepared": 0.0} for k in range(2 + i % 3)]
        TASKS.append({"ID": new_id(), "Number": "P-%04d" % i, "InvoiceNumber": "СЧ-%d" % (500 + i),
                      "AccountName": CUSTOMERS[i % len(CUSTOMERS)], "Status": STS_IN_PLAN,
                      "bucket": None, "current": None, "lines": lines})
    # In work: a bucket with the first line half picked.
    task = TASKS[1]
    task["Status"], task["bucket"] = STS_IN_WORK, slot_by_code("B02")["ID"]
    line = task["lines"][0]
    line["InTask"], line["OnBucketSlot"] = 4.0, 2.0
    slot_by_code("B02")["contents"][line["ID"]] = 2.0
    # Done: everything handed over to a customer slot, which then holds that customer's goods.
    task = TASKS[4]
    task["Status"] = STS_DONE
    customer_slot = slot_by_code("C-01")
    customer_slot["customer"] = task["AccountName"]
    for line in task["lines"]:
        line["Prepared"] = line["InTask"]
        customer_slot["contents"][line["ID"]] = line["InTask"]


def add_slot(code, kind):
    slot = {"ID": new_id(), "Code": code, "kind": kind, "contents": {}, "customer": None}
    SLOTS[slot["ID"]] = slot
    return slot


def slot_by_code(code):
    return next((s for s in SLOTS.values() if s["Code"] == code), None)


# ---------------------------------------------------------------- framed protocol (Old.Client)
def old_barcode(code):
    return {"Code": code["Code"], "ID": code["ID"], "NoChange": code["NoChange"],
            "Quantifier": code["Quantifier"], "Copies": code["Copies"]}


def old_offering(product, first_code=None):
    codes = sorted(product["Barcodes"], key=lambda c: c["Code"] != first_code)
    return {"CustomParts": "", "ID": product["ID"], "Barcodes": [old_barcode(c) for c in codes],
            "Cost": product["Cost"], "Executed": 0.0, "Index": product["Index"], "Name": product["Name"],
            "OnSlot": 0.0, "Quantifier": 1.0, "Quantity": 0.0, "TotalQuantity": 0.0, "Unit": product["Unit"],
            "V1": 0.0, "V2": 0.0, "V3": 0.0, "Weight": 0.0}


def old_task(task):
    cost = lambda line: PRODUCTS[line["offering"]]["Cost"]
    total = sum(l["Quantity"] * cost(l) for l in task["lines"])
    executed = sum(l["Executed"] * cost(l) for l in task["lines"])
    on_slot = sum(l["OnSlot"] * cost(l) for l in task["lines"])
    return {"Account": task["Account"], "ExecutedAmount": executed, "ID": task["ID"], "Number": task["Number"],
            "OnSlotAmount": on_slot, "Percent": round(100.0 * executed / total, 1) if total else 0.0,
            "Quantity": sum(l["Quantity"] for l in task["lines"]), "Status": task["Status"],
            "SupplierSF": task["SupplierSF"], "TotalAmount": total, "Type": task["Type"]}


def task_offerings(task, page):
    lines = task["lines"]
    result = []
    for line in lines[(page - 1) * 12:page * 12]:
        offering = old_offering(PRODUCTS[line["offering"]])
        offering.update(Quantity=line["Quantity"], Executed=line["Executed"], OnSlot=line["OnSlot"],
                        TotalQuantity=line["Quantity"])
        result.append(offering)
    if result:
        cost = lambda line: PRODUCTS[line["offering"]]["Cost"]
        result[0]["V1"] = sum(l["Quantity"] * cost(l) for l in lines)
        result[0]["V2"] = sum((l["OnSlot"] + l["Executed"]) * cost(l) for l in lines)
    return result


def save_barcodes(request):
    """Stores the offering's barcodes as sent, new ones with new IDs. Returns the product or None."""
    sent = (request.get("Offerings") or [None])[0]
    product = PRODUCTS.get((sent or {}).get("ID"))
    if product is None:
        return None
    codes = []
    for barcode in sent.get("Barcodes") or []:
        if not barcode.get("Code"):
            continue  # a row left without a code is not stored
        code = {"ID": barcode.get("ID") or new_id(), "Code": barcode.get("Code") or "",
                "Quantifier": barcode.get("Quantifier") or 1.0, "Weight": 0.0,
                "NoChange": barcode.get("NoChange") or "0", "Copies": barcode.get("Copies") or 0}
        old = next((c for c in product["Barcodes"] if c["ID"] == code["ID"]), None)
        if old:
            code.update(Weight=old["Weight"], NoChange=old["NoChange"])
        codes.append(code)
    product["Barcodes"] = codes
    return product


def framed_answer(request):
    method = request.get("Method")
    answer = {"ID": "", "Message": "", "Method": method, "Offerings": [], "Quantity": 0.0,
              "Result": OK, "Slots": [], "Tasks": []}

    def fail(message, result=ERROR):
        answer.update(Result=result, Message=message)
        return answer

    if method == LOGIN:
        if USERS.get(request.get("Login")) != request.get("Password"):
            return fail("Неверный логин или пароль")
        answer["Message"] = "Добро пожаловать, %s" % request.get("Login")
    elif method == TASK_LIST:
        page = max(request.get("Count") or 1, 1)
        answer["Tasks"] = [old_task(t) for t in OLD_TASKS[(page - 1) * 10:page * 10]]
        if not answer["Tasks"]:
            return fail("Заданий больше нет", EMPTY)
    elif method == TASK_BY_NUMBER:
        task = next((t for t in OLD_TASKS if t["Number"] == request.get("Code")), None)
        if task is None:
            return fail("Задание %s не найдено" % request.get("Code"))
        answer["Tasks"] = [old_task(task)]
        answer["Offerings"] = task_offerings(task, max(request.get("Count") or 1, 1))
        if not answer["Offerings"]:
            return fail("Товаров больше нет", EMPTY)
    elif method == EW_EXECUTE:
        task = next((t for t in OLD_TASKS if t["ID"] == request.get("ID")), None)
        if task is None:
            return fail("Задание не найдено")
        for line in task["lines"]:
            line["Executed"], line["OnSlot"] = line["Quantity"], 0.0
        task["Status"] = DONE
        answer["Message"] = "Задание %s оприходовано" % task["Number"]
    elif method == OFFERING_BARCODES:
        code = request.get("Code")
        if request.get("ID"):
            found = [p for p in PRODUCTS.values() if p["ID"] == request["ID"]]
        else:
            found = [p for p in PRODUCTS.values() if any(c["Code"] == code for c in p["Barcodes"])]
        answer["Offerings"] = [old_offering(p, code) for p in found]
        if not found:
            return fail("Товар с кодом %s не найден" % (code or request.get("ID")), EMPTY)
    elif method in (SAVE_OFFERING_BARCODES, PRINT_LABEL):
        product = save_barcodes(request)
        if product is None:
            return fail("Товар не найден")
        answer["Offerings"] = [old_offering(product)]
        answer["Message"] = "Штрих-коды сохранены"
        if method == PRINT_LABEL:
            index = request.get("Count", -1)
            sent = request["Offerings"][0].get("Barcodes") or []
            if index < 0 or index >= len(sent):
                return fail("Не выбран штрих-код для печати")
            code = sent[index]
            copies = code.get("Copies") or 0
            for _ in range(copies):
                print("==== ЭТИКЕТКА ====\n%s [%s]\n%s  x%g %s\n" % (product["Name"], product["Index"], code["Code"],
                                                                 code["Quantifier"], product["Unit"]), flush=True)
            answer["Message"] = "Напечатано этикеток: %d" % copies
    else:
        return fail("Операция %s не поддерживается" % method)
    return answer


def read_exact(sock, count):
    data = b""
    while len(data) < count:
        chunk = sock.recv(count - len(data))
        if not chunk:
            raise EOFError
        data += chunk
    return data


def serve_framed(sock):
    while True:
        try:
            frame = read_exact(sock, struct.unpack("<i", read_exact(sock, 4))[0])
        except (EOFError, OSError):
            return
        length, shift, pos = 0, 0, 0
        while True:  # BinaryWriter's 7-bit encoded byte count
            byte = frame[pos]
            pos += 1
            length |= (byte & 0x7F) << shift
            shift += 7
            if byte < 0x80:
                break
        request = json.loads(frame[pos:pos + length].decode("utf-8"))
        with LOCK:
            answer = framed_answer(request)
        text = json.dumps(answer, ensure_ascii=False).encode("utf-8")
        prefix, n = b"", len(text)
        while n >= 0x80:
            prefix += bytes([(n & 0x7F) | 0x80])
            n >>= 7
        payload = prefix + bytes([n]) + text
        sock.sendall(struct.pack("<i", len(payload)) + payload)


# ---------------------------------------------------------------- HTTP API (v1.DataFetcher)
class ApiError(Exception):
    pass


def offering_code(code):
    return {"ID": code["ID"], "Code": code["Code"], "Quantifier": code["Quantifier"], "Weight": code["Weight"]}


def base_slot(slot):
    return {"ID": slot["ID"], "Code": slot["Code"]} if slot else None


def need(line):
    return line["InTask"] - line["OnBucketSlot"] - line["Prepared"]


def source_slot_for(pid):
    return next((s for s in SLOTS.values() if s["kind"] == "storage" and s["contents"].get(pid, 0) > 0), None)


def queue_offering(line, source=None):
    product = PRODUCTS[line["ID"]]
    source = source or source_slot_for(line["ID"])
    codes = [offering_code(c) for c in product["Barcodes"]]
    return {"ID": line["ID"], "Quantity": line["InTask"], "OnBucketSlot": line["OnBucketSlot"],
            "OnSourceSlot": source["contents"].get(line["ID"], 0.0) if source else 0.0,
            "PreparedQuantity": line["Prepared"], "InTask": line["InTask"], "Barcode": codes[0] if codes else None,
            "Barcodes": codes, "SourceSlot": base_slot(source), "Index": product["Index"], "Name": product["Name"],
            "Unit": product["Unit"], "Description": ""}


def preparing_task(task):
    return {"ID": task["ID"], "Status": task["Status"], "AccountName": task["AccountName"], "Type": 1,
            "Number": task["Number"], "InvoiceNumber": task["InvoiceNumber"]}


def bucket_slot(task):
    slot = SLOTS.get(task["bucket"])
    if slot is None:
        return None
    return {"ID": slot["ID"], "Code": slot["Code"], "Quantity": sum(slot["contents"].values()), "StoreTaskID": task["ID"]}


def next_line(task, is_next):
    lines = task["lines"]
    ids = [l["ID"] for l in lines]
    start = ids.index(task["current"]) if task["current"] in ids else 0
    if is_next and task["current"] in ids:
        start += 1
    for k in range(len(lines)):
        line = lines[(start + k) % len(lines)]
        if need(line) > 0:
            task["current"] = line["ID"]
            return line
    return None


def find_line(task, line_id):
    line = next((l for l in task["lines"] if l["ID"] == line_id), None)
    if line is None:
        raise ApiError("Товар %s не найден в задании" % line_id)
    return line


def preparing_route(task, action, query, body):
    """Answers Preparing/{task}/{action}; returns the result."""
    if action == "GetBucketSlot":
        code = query.get("barcode", "")
        if code == EMPTY_GUID:
            return bucket_slot(task)
        slot = slot_by_code(code)
        if slot is None or slot["kind"] != "bucket":
            raise ApiError("Ячейка %s не тележка" % code)
        if any(t["bucket"] == slot["ID"] and t is not task for t in TASKS):
            raise ApiError("Тележка %s занята другим заданием" % code)
        if task["Status"] in (STS_DONE, STS_CLOSED):
            raise ApiError("Задание %s уже выполнено" % task["Number"])
        task["bucket"] = slot["ID"]
        task["Status"] = STS_IN_WORK
        task["message"] = "Тележка %s взята в работу" % code
        return bucket_slot(task)
    if action == "GetOfferingFromQueue":
        line = next_line(task, query.get("isNext", "").lower() == "true")
        return queue_offering(line) if line else None
    if action == "GetSourceSlot":
        slot = slot_by_code(query.get("barcode", ""))
        if slot is None or slot["kind"] != "storage":
            raise ApiError("Ячейка %s не найдена" % query.get("barcode", ""))
        return base_slot(slot)
    if action == "GetOfferingCode":
        product = PRODUCTS.get(query.get("offeringID"))
        code = next((c for c in (product or {"Barcodes": []})["Barcodes"] if c["Code"] == query.get("barcode")), None)
        if code is None:
            raise ApiError("Штрих-код %s не принадлежит товару" % query.get("barcode"))
        return offering_code(code)
    if action == "GetOfferingsList":
        page = max(int(query.get("page", "1")), 1)
        return [queue_offering(l) for l in task["lines"][(page - 1) * 10:page * 10]]
    if action == "GetOfferingByID":
        return queue_offering(find_line(task, query.get("offringId")))
    if action == "MoveOfferingBetweenSlots":
        data = json.loads(body or "null") or {}
        line = find_line(task, data.get("ID"))
        source = SLOTS.get(query.get("sourceSlotID"))
        bucket = SLOTS.get(task["bucket"])
        if bucket is None or bucket["ID"] != query.get("destinationSlotID"):
            raise ApiError("Тележка задания не отсканирована")
        if source is None or source["kind"] != "storage":
            raise ApiError("Ячейка-источник не найдена")
        amount = (data.get("Quantity") or 0) * ((data.get("Barcode") or {}).get("Quantifier") or 1)
        if amount <= 0:
            raise ApiError("Количество должно быть больше нуля")
        if amount > need(line):
            raise ApiError("Слишком много: нужно ещё %g" % need(line))
        if source["contents"].get(line["ID"], 0) < amount:
            raise ApiError("В ячейке %s только %g" % (source["Code"], source["contents"].get(line["ID"], 0)))
        source["contents"][line["ID"]] -= amount
        bucket["contents"][line["ID"]] = bucket["contents"].get(line["ID"], 0) + amount
        line["OnBucketSlot"] += amount
        task["message"] = "В тележке: %g %s" % (amount, PRODUCTS[line["ID"]]["Unit"])
        if need(line) > 0:
            return queue_offering(line, source)
        following = next_line(task, True)
        return queue_offering(following) if following else None
    if action == "GetRecentCustomerSlots":
        return sorted(s["Code"] for s in SLOTS.values()
                      if s["kind"] == "customer" and s["customer"] == task["AccountName"] and s["contents"])
    if action == "MoveOfferingsToCustomerSlot":
        code = query.get("customerSlotCode", "")
        target = slot_by_code(code)
        bucket = SLOTS.get(task["bucket"])
        if target is None or target["kind"] != "customer":
            raise ApiError("Ячейка %s не клиентская" % code)
        if target["customer"] not in (None, task["AccountName"]) and target["contents"]:
            raise ApiError("Ячейка %s занята другим клиентом" % code)
        if bucket is None or bucket["ID"] != query.get("sourceSlotID"):
            raise ApiError("У задания нет тележки")
        for pid, quantity in bucket["contents"].items():
            target["contents"][pid] = target["contents"].get(pid, 0) + quantity
        for line in task["lines"]:
            line["Prepared"] += line["OnBucketSlot"]
            line["OnBucketSlot"] = 0.0
        bucket["contents"] = {}
        task["bucket"] = None
        target["customer"] = task["AccountName"]
        task["Status"] = STS_DONE if all(need(l) <= 0 for l in task["lines"]) else STS_PART_DONE
        task["message"] = "Товары переданы в ячейку %s" % code
        return None
    raise ApiError("Неизвестный запрос %s" % action)


def api_answer(method, path, query, body):
    """Returns (result, message, task status) for a route, or raises ApiError."""
    parts = path.split("/")
    if parts[0] == "Preparing" and len(parts) == 2:
        if parts[1] == "GetTasksList":
            page = max(int(query.get("page", "1")), 1)
            return [preparing_task(t) for t in TASKS[(page - 1) * 10:page * 10]], "", STS_UNDEFINED
        if parts[1] in ("GetTaskByID", "GetTaskByNumber"):
            key, value = ("ID", query.get("id")) if parts[1] == "GetTaskByID" else ("Number", query.get("number"))
            task = next((t for t in TASKS if t[key] == value), None)
            if task is None:
                raise ApiError("Задание %s не найдено" % value)
            return preparing_task(task), "", task["Status"]
    if parts[0] == "Preparing" and len(parts) == 3:
        task = next((t for t in TASKS if t["ID"] == parts[1]), None)
        if task is None:
            raise ApiError("Задание не найдено")
        try:
            result = preparing_route(task, parts[2], query, body)
            return result, task.pop("message", ""), task["Status"]
        except ApiError as error:
            error.status = task["Status"]
            raise
    if parts[0] == "offering" and len(parts) >= 3 and parts[2] == "barcodes":
        product = PRODUCTS.get(parts[1])
        if product is None:
            raise ApiError("Товар %s не найден" % parts[1])
        if method == "POST" and len(parts) == 3:
            for sent in json.loads(body or "[]") or []:
                if not sent.get("Code"):
                    raise ApiError("Пустой штрих-код")
                code = next((c for c in product["Barcodes"] if c["ID"] == sent.get("ID")), None)
                if code is None:
                    code = {"ID": new_id(), "NoChange": "0", "Copies": 0}
                    product["Barcodes"].append(code)
                code.update(Code=sent["Code"], Quantifier=sent.get("Quantifier") or 1.0, Weight=sent.get("Weight") or 0.0)
            return [offering_code(c) for c in product["Barcodes"]], "Штрих-коды сохранены", STS_UNDEFINED
        if method == "DELETE" and len(parts) == 4:
            code = next((c for c in product["Barcodes"] if c["ID"] == parts[3]), None)
            if code is None:
                raise ApiError("Штрих-код не найден")
            product["Barcodes"].remove(code)
            return None, "Штрих-код %s удалён" % code["Code"], STS_UNDEFINED
    raise ApiError("Неизвестный запрос %s" % path)


def authorized(headers):
    value = headers.get("authorization", "")
    if not value.startswith("Basic "):
        return False
    try:
        user, _, password = base64.b64decode(value[6:]).decode("ascii").partition(":")
    except ValueError:
        return False
    user, password = urllib.parse.unquote(user), urllib.parse.unquote(password)
    return user in USERS and USERS[user] == password


def serve_http(sock):
    stream = sock.makefile("rb")
    method, target, _ = stream.readline().decode("latin-1").split(" ", 2)
    headers = {}
    while True:
        line = stream.readline().decode("latin-1").strip()
        if not line:
            break
        name, _, value = line.partition(":")
        headers[name.strip().lower()] = value.strip()
    if headers.get("expect", "").lower() == "100-continue":
        sock.sendall(b"HTTP/1.1 100 Continue\r\n\r\n")
    body = b""
    if headers.get("transfer-encoding", "").lower() == "chunked":
        while True:
            size = int(stream.readline().split(b";")[0].strip() or b"0", 16)
            if size == 0:
                while stream.readline().strip():
                    pass
                break
            body += stream.read(size)
            stream.readline()
    elif headers.get("content-length"):
        body = stream.read(int(headers["content-length"]))

    url = urllib.parse.urlsplit(target)
    query = {k: v[0] for k, v in urllib.parse.parse_qs(url.query, keep_blank_values=True).items()}
    path = urllib.parse.unquote(url.path)
    reply = {"OperationResult": RES_OK, "Data": None, "Message": "", "Description": "", "TaskStatus": STS_UNDEFINED}
    status = "200 OK"
    if not authorized(headers):
        status = "401 Unauthorized"
        reply.update(OperationResult=RES_ERROR, Message="Неверный логин или пароль")
    elif not path.startswith("/api/v1/"):
        status = "404 Not Found"
        reply.update(OperationResult=RES_ERROR, Message="Нет такого адреса")
    else:
        with LOCK:
            try:
                result, message, task_status = api_answer(method, path[len("/api/v1/"):], query, body.decode("utf-8"))
                reply.update(Data=None if result is None else json.dumps(result, ensure_ascii=False),
                             Message=message, TaskStatus=task_status)
            except (ApiError, ValueError) as error:
                reply.update(OperationResult=RES_ERROR, Message=str(error), TaskStatus=getattr(error, "status", 0))
    data = json.dumps(reply, ensure_ascii=False).encode("utf-8")
    sock.sendall(("HTTP/1.1 %s\r\nContent-Type: application/json; charset=utf-8\r\nContent-Length: %d\r\n"
                  "Connection: close\r\n\r\n" % (status, len(data))).encode("ascii") + data)


class Handler(socketserver.BaseRequestHandler):
    def handle(self):
        first = self.request.recv(4, socket.MSG_PEEK | socket.MSG_WAITALL)
        if first[:4] in (b"GET ", b"POST", b"DELE"):
            serve_http(self.request)
        elif first:
            serve_framed(self.request)


class Server(socketserver.ThreadingTCPServer):
    allow_reuse_address = True
    daemon_threads = True


if __name__ == "__main__":
    seed()
    port = int(sys.argv[1]) if len(sys.argv) > 1 else 11004
    with Server(("127.0.0.1", port), Handler) as server:
        print("stub server on 127.0.0.1:%d; users: %s" % (port, ", ".join("%s/%s" % u for u in USERS.items())), flush=True)
        server.serve_forever()
