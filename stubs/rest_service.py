#!/usr/bin/env python3
"""Stand-in for the entity and micro-orchestration REST services that the proxies call.

These services are servers outside this project; this small in-memory server, written from the
proxies' calls, lets the library's code run against them in the tests and the example.
Usage: python3 stubs/rest_service.py PORT   (0: any free port). It serves on 127.0.0.1 and prints
"listening on http://127.0.0.1:PORT" once bound.

  POST /entity-services                      stores the posted entity, giving it an Id if it has none
  GET  /entity-services/{Class}/1[/{id}]     the entities of the class: all, by id, or ?name=value&...
  GET  /entity-services/{Class}/2[/{id}]     the same selection, removed
  POST /orchestration-services               runs nothing and echoes the posted command

Entity XML is kept as posted (its prefixes included) but for the Id that the service gives.
"""
import re
import sys
import threading
import xml.etree.ElementTree as ET
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qsl, urlsplit

STORE = {}  # class full name -> {id: entity xml}, in the order saved
LOCK = threading.Lock()
TAG = re.compile(r'<(/?)([^\s/>]+)[^>]*?(/?)>')


def local_name(tag):
    return tag.rsplit('}', 1)[-1]


def class_name(root):
    namespace = root.tag[1:].split('}')[0] if root.tag.startswith('{') else ''
    return namespace + '.' + local_name(root.tag)


def child_text(root, name):
    for child in root:
        if local_name(child.tag) == name:
            return child.text or ''
    return None


def with_id(xml, ident):
    """Drops an empty Id child of the root and puts <Id>ident</Id> first in the root."""
    depth, root, cut = 0, None, None
    for match in TAG.finditer(xml):
        closing, name, empty = match.groups()
        if closing:
            depth -= 1
        if depth == 0 and not closing:
            root = match
        elif depth == 1 and name == 'Id':
            cut = (cut[0] if closing else match.start(), match.end())
        if not closing and not empty:
            depth += 1
    if cut:
        xml = xml[:cut[0]] + xml[cut[1]:]
    id_element = '<Id>' + ident + '</Id>'
    if root.group(3):
        return xml[:root.start()] + xml[root.start():root.end() - 2].rstrip() + '>' + id_element + '</' + root.group(2) + '>' + xml[root.end():]
    return xml[:root.end()] + id_element + xml[root.end():]


def save(xml):
    root = ET.fromstring(xml)
    with LOCK:
        entities = STORE.setdefault(class_name(root), {})
        ident = child_text(root, 'Id')
        if not ident:
            ident = str(max((int(i) for i in entities if i.isdigit()), default=0) + 1)
            xml = with_id(xml, ident)
        entities[ident] = xml
    return xml


def select(cls, ident, query, remove):
    with LOCK:
        entities = STORE.get(cls, {})
        chosen = [i for i, xml in entities.items()
                  if (ident is None or i == ident)
                  and all(child_text(ET.fromstring(xml), name) == value for name, value in query)]
        found = [entities[i] for i in chosen]
        if remove:
            for i in chosen:
                del entities[i]
    return found


class Handler(BaseHTTPRequestHandler):
    # keeps each connection open for the next request, as HTTP clients that pool connections expect
    protocol_version = 'HTTP/1.1'

    def reply(self, status, body):
        data = body.encode('utf-8')
        self.send_response(status)
        self.send_header('Content-Type', 'text/xml; charset=utf-8')
        self.send_header('Content-Length', str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def body(self):
        return self.rfile.read(int(self.headers.get('Content-Length') or 0)).decode('utf-8')

    def do_POST(self):
        path, body = urlsplit(self.path).path.strip('/'), self.body()
        if path == 'entity-services':
            self.reply(200, '<SpcfEntityServiceResult operation="POST">' + save(body) + '</SpcfEntityServiceResult>')
        elif path == 'orchestration-services':
            self.reply(200, '<SpcfMicroOrchestrationServiceResult operation="POST">' + body + '</SpcfMicroOrchestrationServiceResult>')
        else:
            self.reply(404, '')

    def do_GET(self):
        url = urlsplit(self.path)
        parts = url.path.strip('/').split('/')
        if len(parts) not in (3, 4) or parts[0] != 'entity-services' or parts[2] not in ('1', '2'):
            return self.reply(404, '')
        ident = parts[3] if len(parts) == 4 else None
        found = select(parts[1], ident, parse_qsl(url.query), parts[2] == '2')
        self.reply(200, '<SpcfEntityServiceResult operation="GET">' + ''.join(found) + '</SpcfEntityServiceResult>')

    def log_message(self, format, *args):
        pass


if __name__ == '__main__':
    server = ThreadingHTTPServer(('127.0.0.1', int(sys.argv[1])), Handler)
    print('listening on http://127.0.0.1:%d' % server.server_address[1], flush=True)
    server.serve_forever()
